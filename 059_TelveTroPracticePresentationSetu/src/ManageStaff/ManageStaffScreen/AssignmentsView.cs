/*
 * Hosts the assignments tab of the staff management screen: a docked pane on the left holding the
 * schedule item and urgent grids, and on the right one of three assignment views (tile panel, flat
 * assignments grid or group-by-week grid), picked from the options control's view mode and date
 * mode. HandleViewOrModeChange decides which view is visible, then RefreshData queues reads on the
 * shared BackgroundTaskQueue and applies the results in UI callbacks, mostly deferred through
 * BeginInvoke. Dragging between the schedule grids and the assignments grid unassigns, reassigns,
 * reranks or creates assignments through AssignmentsData, then reloads the staff it touched. Tile
 * and dock preferences are restored from CommonStringKeyValueSettings in OnLoad while
 * _restoringSettings is true, which stops the change handlers from saving and stops refreshes.
 * Several static helpers are internal so other assignment controls can share the same drag,
 * tooltip and error handling.
 */
using System.ComponentModel;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dates;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolTip;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
  /// <summary>
  /// Implements ITranslator through PerformTranslation. Its static internal members take the grid,
  /// row or owner control as arguments instead of using instance state, so they can be called from
  /// other controls.
  /// </summary>
  internal class AssignmentsView : UserControl, ITranslator
  {
    /// <summary>
    /// Shared staff tile model. The tile panel and the assignments grid both bind to its
    /// StaffModels collection, and qualified-staff indicators are pushed into it.
    /// </summary>
    private TileViewModel TileViewModel { get; set; }
    /// <summary>
    /// Holds the schedule item selection. HandleDroppedAssignment looks up its
    /// "Selected__Schedule_Item" table to decide whether a dropped item must be added to it.
    /// </summary>
    private ScheduleItemSelectionModel ScheduleItemSelectionModel { get; set; }
    /// <summary>
    /// Used directly for saves and cloned for each background read, so queued work never shares
    /// this instance.
    /// </summary>
    internal IDataService DataService { get; set; }

    /// <summary>
    /// Reads through to the options control, so it changes as soon as the user switches modes.
    /// </summary>
    public AssignmentsViewViewMode ViewMode { get { return _optionsControl.ViewMode; } }

    /// <summary>
    /// Set by the group-by-week controllers' callbacks and by the assignments grid's
    /// AfterSelectChange, so it tracks whichever grid the user last worked in.
    /// </summary>
    public UltraGrid SelectedGrid { get; set; }

    /// <summary>
    /// Updated together with SelectedGrid. The assignments grid reports the grid-mode group-by-week
    /// controller as its controller.
    /// </summary>
    public GroupByWeekGridController SelectedController { get; set; }

    /// <summary>
    /// Gives the tile panel and the controllers the same context menu manager this view creates.
    /// </summary>
    public AssignmentsViewContextMenuManager MenuManager { get { return _contextMenuManager; } }

    /// <summary>
    /// One queue shared by every read in this view. HandleViewOrModeChange and RefreshData cancel
    /// it before queuing new work, so results for an old mode do not land in a new view.
    /// </summary>
    private readonly BackgroundTaskQueue _readQueue;
    /// <summary>
    /// Settings stored under the key "ManageStaffAssignmentsTab", the same key the urgent tab
    /// control gets as its ParentSettingsKey. It holds tile sizes, tooltip options, the selected
    /// schedule item and dock layout.
    /// </summary>
    public CommonStringKeyValueSettings _settings;
    /// <summary>
    /// Set to true inside each Restore* method through BoundTo. While it is true, the save
    /// handlers, RefreshData and HandleViewOrModeChange all return without doing anything.
    /// </summary>
    private readonly DynamicallyBindable<bool> _restoringSettings = new DynamicallyBindable<bool>();
    private GroupByWeekGridController _groupByWeekGridViewController;
    private GroupByWeekTilePanelController _groupByWeekTilePanelController;
    private AssignmentsViewContextMenuManager _contextMenuManager;
    private readonly DockSettings _dockSettings;
    /// <summary>
    /// False until the first RefreshData call. That call is sent through HandleViewOrModeChange so
    /// the visible views are set up before any data is loaded.
    /// </summary>
    private bool _initialized;
    /// <summary>
    /// Backing field for QualifiedStaffScheduleItemKey. Null means no schedule item is selected, so
    /// no qualified indicators are queried.
    /// </summary>
    private int? _qualifiedStaffScheduleItemKey;

    private System.ComponentModel.IContainer components;
    private UltraTilePanelWithCustomBinding _tilePanel;
    private ScheduleItemUrgentTabControl _scheduleItemUrgentTabControl;
    private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
    private System.Windows.Forms.Panel panel2;
    private Infragistics.Win.UltraWinDock.AutoHideControl _AssignmentsViewAutoHideControl;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _AssignmentsViewUnpinnedTabAreaBottom;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _AssignmentsViewUnpinnedTabAreaTop;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _AssignmentsViewUnpinnedTabAreaRight;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _AssignmentsViewUnpinnedTabAreaLeft;
    private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
    private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
    private CommonAccessGrid _assignmentsGrid;
    private CommonAccessGrid _groupByWeekGridModeGrid;
    private UltraToolTipManager _toolTipManager;
    private System.Windows.Forms.Panel _staffCountWarningPanel;
    private System.Windows.Forms.Label _staffCountWarningLabel;
    private System.Windows.Forms.PictureBox _staffCountWarningPictureBox;
    private AssignmentsViewOptionsControl _optionsControl;
    private UltraLabel noStaffUltraLabel;
    private System.Windows.Forms.Panel noStaffPanel;

    public UltraToolTipManager ToolTipManager { get { return _toolTipManager; } }

    /// <summary>
    /// InitializeComponent must run first because every later line uses controls it creates. The
    /// context menu manager is built before the DesignMode check so it exists in the designer as
    /// well, and everything after the check wires runtime behaviour.
    /// </summary>
    public AssignmentsView(IDataService dataService, BackgroundTaskQueue readQueue, TileViewModel tileViewModel, ScheduleItemSelectionModel scheduleItemSelectionModel)
    {
      ScheduleItemSelectionModel = scheduleItemSelectionModel;
      TileViewModel = tileViewModel;
      DataService = dataService;
      _readQueue = readQueue;
      InitializeComponent();
      noStaffUltraLabel.Appearance.Image = Loader.LoadImage("Information");

      _contextMenuManager = new AssignmentsViewContextMenuManager { View = this, TilePanel = _tilePanel, ToolTipManager = _toolTipManager };
      _contextMenuManager.PerformTranslation();

      // In design mode the constructor stops here, leaving settings, grids and event handlers
      // unset.
      if (DesignMode) return;

      _scheduleItemUrgentTabControl.ParentSettingsKey = "ManageStaffAssignmentsTab";
      _scheduleItemUrgentTabControl.ReadQueue = readQueue;
      _scheduleItemUrgentTabControl.DataService = dataService;
      // The schedule items grid and the urgent grid share the same three drag handlers, so
      // dragging behaves the same from either tab.
      _scheduleItemUrgentTabControl.ScheduleItemsGrid.SelectionDrag += _scheduleItemUrgentTabControl_SelectionDrag;
      _scheduleItemUrgentTabControl.ScheduleItemsGrid.DragDrop += _scheduleItemUrgentTabControl_DragDrop;
      _scheduleItemUrgentTabControl.ScheduleItemsGrid.DragOver += _scheduleItemUrgentTabControl_DragOver;
      _scheduleItemUrgentTabControl.UrgentGrid.SelectionDrag += _scheduleItemUrgentTabControl_SelectionDrag;
      _scheduleItemUrgentTabControl.UrgentGrid.DragDrop += _scheduleItemUrgentTabControl_DragDrop;
      _scheduleItemUrgentTabControl.UrgentGrid.DragOver += _scheduleItemUrgentTabControl_DragOver;
      _scheduleItemUrgentTabControl.RefreshRow += _scheduleItemUrgentTabControl_RefreshRow;
      _scheduleItemUrgentTabControl.RowActivated += _scheduleItemUrgentTabControl_RowActivated;
      // Sets the order of the urgent tab control's leading columns by key.
      _scheduleItemUrgentTabControl.ColumnVisibleOrder = new[] { "ScheduleItemTypeKey", "ClientSort", "Description", "RemainingHours" };
      _optionsControl.DataService = dataService;

      // Tile Panel
      InitializeTilePanel(tileViewModel);

      // The dock settings wrap this same settings store under the sub-key
      // "AssignmentsTabDockManager", so both are written to one place.
      _settings = new CommonStringKeyValueSettings("ManageStaffAssignmentsTab");
      _dockSettings = new DockSettings(_settings, "AssignmentsTabDockManager");
      IntitializeGrids();

      // gridMode Grid
      _assignmentsGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
      _assignmentsGrid.AfterSelectChange += _assignmentsGrid_AfterSelectChange;
      _assignmentsGrid.BeforeRowsDeleted += _assignmentsGrid_BeforeRowsDeleted;
      _assignmentsGrid.BeforeColumnChooserDisplayed += _assignmentsGrid_BeforeColumnChooserDisplayed;

      // All three views are stacked to fill the panel here. HandleViewOrModeChange later undocks
      // and sends to the back whichever ones are hidden.
      foreach (var control in new Control[] { _groupByWeekGridModeGrid, _assignmentsGrid, _tilePanel })
        control.Dock = DockStyle.Fill;
    }

    /// <summary>
    /// The grid's built-in prompt is turned off because the schedule item form run by
    /// DeleteScheduleItem does the confirming. Deleting several rows at once is refused with a
    /// message. A row that is not an assignment, such as a staff row, is cancelled without a
    /// message. Otherwise the grid removes the row only when DeleteScheduleItem returns true.
    /// </summary>
    private void _assignmentsGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
    {
      e.DisplayPromptMsg = false;

      if (e.Rows.Length > 1)
      {
        ShowError(this, Strings.ManageStaff_AssignmentsView_AssignmentMultipleDeleteError);

        e.Cancel = true;
        return;
      }

      var row = e.Rows[0];

      var assignment = row.ListObject as AssignmentModel;

      if (assignment == null)
      {
        e.Cancel = true;
        return;
      }

      e.Cancel = !DeleteScheduleItem(assignment);
    }

    /// <summary>
    /// Opens the schedule item form in Delete mode. A null result means the user backed out, so
    /// false is returned and the grid keeps its row. After a delete, a Visit returns false so the
    /// grid keeps the row and the staff's assignments and all schedule grids are reloaded instead.
    /// Any other type returns true so the grid drops the row, and only that schedule item key is
    /// refreshed. BeginInvoke runs the reload after the grid has finished its delete event.
    /// </summary>
    private bool DeleteScheduleItem(AssignmentModel model)
    {
      var scheduleItemType = (ScheduleItemType)model.ScheduleItemTypeKey;
      var scheduleItemKey = model.ScheduleItemKey;

      if (!SchedulingItemForm.OpenScheduleItem(FindForm(), new OpenScheduleItemArgs
      {
        ScheduleItemType = scheduleItemType,
        ScheduleItemKey = scheduleItemKey,
        OpenMode = SchedulingItemForm.OpenMode.Delete,
        HideScheduleButton = true
      }).HasValue) return false;

      // The return value goes straight into e.Cancel in _assignmentsGrid_BeforeRowsDeleted, so
      // false keeps the row in the grid.
      switch (scheduleItemType)
      {
        case ScheduleItemType.Visit:
          BeginInvoke(new Action(() =>
          {
            LoadAssignments(model.Staff);
            RefreshScheduleItemGridData();
          }));

          return false;
        default:
          BeginInvoke(new Action(() => RefreshScheduleItemGridData(scheduleItemKey)));
          return true;
      }
    }

    /// <summary>
    /// Large tiles are stacked vertically in the middle, and the panel is bound to the shared
    /// StaffModels collection from the start. RestoreLargeTilePosition may override the position
    /// later.
    /// </summary>
    private void InitializeTilePanel(TileViewModel tileViewModel)
    {
      _tilePanel.LargeTileOrientation = TileOrientation.Vertical;
      _tilePanel.LargeTilePosition = LargeTilePosition.Middle;

      _tilePanel.View = this;

      _tilePanel.DataSource = tileViewModel.StaffModels;
    }

    /// <summary>
    /// Reverses the dock manager subscriptions made at the end of OnLoad. The SubObjectPropChanged
    /// handler is only attached to, and detached from, the first control pane.
    /// </summary>
    private void UnhookDockManagerEvents()
    {
      ultraDockManager1.AfterDockChange -= ultraDockManager1_AfterDockChange;
      ultraDockManager1.AfterSplitterDrag -= ultraDockManager1_AfterSplitterDrag;
      ultraDockManager1.PropertyChanged -= ultraDockManager1_PropertyChanged;

      if (ultraDockManager1.ControlPanes.Count > 0)
        ultraDockManager1.ControlPanes[0].SubObjectPropChanged -= dockableControlPane_SubObjectPropChanged;
    }

    /// <summary>
    /// Builds both group-by-week controllers, applies dock defaults, then either resets to defaults
    /// (Shift held) or restores saved settings. Change handlers are attached only after that, so
    /// restoring does not fire saves or mode switches.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      if (!ZenlelixEnvironment.InVisualStudio)
      {
        _scheduleItemUrgentTabControl.RestoreToolTipDelay(true);
      }

      // Subscribed before the restore calls. The handler returns early while _restoringSettings is
      // true, so restored tile values are not written straight back.
      _tilePanel.PropertyChanged += _tilePanel_PropertyChanged;

      // Setup defaults for dock manager
      ultraDockManager1.DefaultPaneSettings.BorderStylePane = UIElementBorderStyle.WindowsVista;
      ultraDockManager1.CompressUnpinnedTabs = false;
      ultraDockManager1.DefaultPaneSettings.AllowClose = DefaultableBoolean.False;
      ultraDockManager1.DefaultPaneSettings.BorderStylePane = UIElementBorderStyle.WindowsVista;
      ultraDockManager1.DragWindowStyle = Infragistics.Win.UltraWinDock.DragWindowStyle.LayeredWindowWithIndicators;
      ultraDockManager1.HostControl = this;
      ultraDockManager1.ShowCloseButton = false;
      ultraDockManager1.WindowStyle = Infragistics.Win.UltraWinDock.WindowStyle.VisualStudio2008;

      var appearance = new Infragistics.Win.Appearance
      {
        BackColor = SystemColors.ControlDark,
        FontData =
        {
          BoldAsString = "True",
          SizeInPoints = 12f
        },
        ForeColor = SystemColors.ActiveCaptionText
      };

      ultraDockManager1.DefaultPaneSettings.CaptionAppearance = appearance;

      // The staff key and date range arguments are lambdas, so the controller reads the options
      // control's current values on each refresh rather than the values at load. The two callbacks
      // let the controller report back which grid and controller are now selected.
      _groupByWeekGridViewController = new GroupByWeekGridController(
          DataService,
          _groupByWeekGridModeGrid,
          null,
          _readQueue,
          () => _optionsControl.StaffKeys,
          () => _optionsControl.ScheduledDateRangeResolved,
          () => _optionsControl.ScheduledDateRangeMaxWeekResolved, 
          grid =>
          {
            SelectedGrid = grid;
          }, 
          controller =>
          {
            SelectedController = controller;
          }, 
          "ManageStaff.Assignments.GridView.GroupByWeekMode.GridSettings",
          _contextMenuManager);

      // Reloads the grid after the column chooser closes, so newly shown columns are filled.
      _groupByWeekGridViewController.ColumnChooserClosed += (a, b) => _groupByWeekGridViewController.RefreshData();

      // In Tiles mode the tile controller receives at most TileViewSelectedStaffMax staff keys.
      // For example, with 30 staff selected and the default limit of 25, only the first 25 keys
      // are passed on; in other modes all keys are passed.
      _groupByWeekTilePanelController = new GroupByWeekTilePanelController(
          DataService,
          _tilePanel,
          _readQueue,
          () => _optionsControl.ViewMode == AssignmentsViewViewMode.Tiles ?_optionsControl.StaffKeys.Take(TileViewSelectedStaffMax) : _optionsControl.StaffKeys,
          () => _optionsControl.ScheduledDateRangeResolved,
          () => _optionsControl.ScheduledDateRangeMaxWeekResolved, 
          grid =>
          {
            SelectedGrid = grid;
          }, 
          controller =>
          {
            SelectedController = controller;
          }, 
          _contextMenuManager);

      _assignmentsGrid.ContextMenuStrip = _contextMenuManager.ContextMenuStrip;

      // Holding Shift while the tab loads skips every saved setting: the defaults are applied, and
      // the options control is handed the settings object instead of restoring from it.
      if ((ModifierKeys & Keys.Shift) != 0)
      {
        RestoreDefaults();
        _tilePanel.AnimationsEnabled = !ZenlelixEnvironment.ZenlelixVirtualOffice;
        _toolTipManager.Enabled = true;
        _toolTipManager.InitialDelay = 750;
        _optionsControl.Settings = _settings;
      }
      else
      {
        // Going through the property setter starts RefreshQualifiedIndicators whenever the stored
        // key differs from the current one.
        QualifiedStaffScheduleItemKey = _settings.GetInt32("SelectedScheduleItemKey");

        _scheduleItemUrgentTabControl.RestoreSelectedTab();

        RestoreMinimumTileWidth();

        RestoreDockManager();

        RestoreLargeMaxTiles();
        RestoreMaxTileRows();

        RestoreLargeTilePosition();

        RestoreTileAnimation();

        RestoreToolTipDelay();

        _optionsControl.RestoreSettings(_settings);
      }

      // Attached after the restore so that RestoreSettings on the options control does not trigger
      // HandleViewOrModeChange for every option it sets.
      _optionsControl.OptionChanged += _optionsControl_OptionChanged;

      ultraDockManager1.AfterDockChange += ultraDockManager1_AfterDockChange;
      ultraDockManager1.AfterSplitterDrag += ultraDockManager1_AfterSplitterDrag;
      ultraDockManager1.PropertyChanged += ultraDockManager1_PropertyChanged;

      if (ultraDockManager1.ControlPanes.Count > 0)
        ultraDockManager1.ControlPanes[0].SubObjectPropChanged += dockableControlPane_SubObjectPropChanged;

      // Gives the urgent tab control a way to list the staff this view currently has selected.
      _scheduleItemUrgentTabControl.GetAssignableStaff = GetAssignableStaff;
    }

    /// <summary>
    /// Runs the staff query at once, reading only the key and description of the currently selected
    /// staff. The conversion of rows into StaffInfo objects is a deferred LINQ Select, so it
    /// happens each time the caller enumerates the result.
    /// </summary>
    [NotNull]
    private IEnumerable<ScheduleItemUrgentTabControl.StaffInfo> GetAssignableStaff()
    {
      var globalStaffRestriction = Fields.StaffKey.In(_optionsControl.StaffKeys.Select(x => (Expression)x));

      DataTable staffTable = DataService.QueryTable(
        "Staff",
        Entities.Staff
          .Restrict(globalStaffRestriction)
          .DropAllBut(Fields.StaffKey, Fields.Description),
        null);

      return staffTable.Rows.Cast<DataRow>()
        .Select(staffRow => new ScheduleItemUrgentTabControl.StaffInfo
        {
          Description = staffRow.Field<string>("description"),
          StaffKey = staffRow.Field<int>("staff_KEY")
        });
    }

    /// <summary>
    /// Any option change switches views and refreshes without a full grid refresh.
    /// </summary>
    private void _optionsControl_OptionChanged(object sender, EventArgs e)
    {
      HandleViewOrModeChange(false);
    }

    /// <summary>
    /// Only runs on a Shift-held load, before OptionChanged is attached, so HandleViewOrModeChange
    /// is called here directly to apply Tiles view with the target date range mode.
    /// </summary>
    private void RestoreDefaults()
    {
      _optionsControl.ViewMode = AssignmentsViewViewMode.Tiles;
      _optionsControl.DateMode = AssignmentsViewDateMode.TargetDateRange;

      HandleViewOrModeChange(false);
    }

    /// <summary>
    /// A missing setting means tooltips are enabled with a 750 ms delay, the same values the
    /// Shift-reset path uses.
    /// </summary>
    private void RestoreToolTipDelay()
    {
      using (_restoringSettings.BoundTo(true))
      {
        var enableToolTip = _settings.GetBoolean("ToolTipEnabled");
        var toolTipDelay = _settings.GetInt32("ToolTipDelay");

        _toolTipManager.Enabled = enableToolTip ?? true;
        _toolTipManager.InitialDelay = toolTipDelay ?? 750;
      }
    }

    /// <summary>
    /// If no row count has been saved, the tile panel goes back to a single row.
    /// </summary>
    private void RestoreMaxTileRows()
    {
      using (_restoringSettings.BoundTo(true))
      {
        var maxTileRows = _settings.GetInt32("MaximumRows");

        // if no tile rows setting, set tile rows back to 1
        _tilePanel.MaximumRows = maxTileRows ?? 1;
      }
    }

    /// <summary>
    /// Only the width is restored, with 465 when none has been saved. The height is kept from the
    /// panel's current minimum size.
    /// </summary>
    private void RestoreMinimumTileWidth()
    {
      using (_restoringSettings.BoundTo(true))
      {
        var minimumTileSize = _settings.GetInt32("MinimumTileWidth");

        _tilePanel.MinimumTileSize = new Size(minimumTileSize ?? 465, _tilePanel.MinimumTileSize.Height);
      }
    }

    /// <summary>
    /// Restores the maximum number of visible large tiles.
    /// </summary>
    private void RestoreLargeMaxTiles()
    {
      using (_restoringSettings.BoundTo(true))
      {
        var maxTile = _settings.GetInt32("MaxNumberLargeTiles");

        // if no large tile setting, set tile to default 2
        _tilePanel.MaximumVisibleLargeTiles = maxTile ?? 2;
      }
    }

    /// <summary>
    /// Falls back to Middle, matching InitializeTilePanel.
    /// </summary>
    private void RestoreLargeTilePosition()
    {
      using (_restoringSettings.BoundTo(true))
      {
        var largeTilePosition = _settings.GetEnumeration<LargeTilePosition>("LargeTilePosition");

        var tileposition = (largeTilePosition ?? LargeTilePosition.Middle);

        _tilePanel.LargeTilePosition = tileposition;
      }
    }

    /// <summary>
    /// Animations are off in the virtual office environment whatever the setting says. Elsewhere
    /// the saved value is used, defaulting to on.
    /// </summary>
    private void RestoreTileAnimation()
    {
      using (_restoringSettings.BoundTo(true))
      {
        var ssiTileAnimation = _settings.GetBoolean("TileAnimation");

        var tileanimation = !ZenlelixEnvironment.ZenlelixVirtualOffice && (ssiTileAnimation ?? true);

        _tilePanel.AnimationsEnabled = tileanimation;
      }
    }

    /// <summary>
    /// Applied inside the restoring scope so that any refresh or save reached while the layout is
    /// applied returns early.
    /// </summary>
    private void RestoreDockManager()
    {
      using (_restoringSettings.BoundTo(true))
      {
        _dockSettings.Restore(ultraDockManager1);
      }
    }

    /// <summary>
    /// Writes the current dock layout under the dock settings key. It is called from every dock
    /// change handler.
    /// </summary>
    private void SaveDockManagerSettings()
    {
      _dockSettings.Save(ultraDockManager1);
    }

    /// <summary>
    /// The grid is read-only but allows Delete, so the Delete key reaches
    /// _assignmentsGrid_BeforeRowsDeleted, which hands the work to the schedule item form.
    /// </summary>
    private void IntitializeGrids()
    {
      GridEffects.ApplyStandardEffect(_assignmentsGrid);
      GridEffects.ApplyReadOnlyEffect(_assignmentsGrid);
      GridEffects.ApplySingleRowSelectEffect(_assignmentsGrid);

      _assignmentsGrid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;
    }

    /// <summary>
    /// Reads one staff member's assignments on the background queue using a clone of the data
    /// service. The date range, filter, result limit and sort are read when the queued function
    /// runs. The callback clears the staff's Assignments collection and refills it from the table,
    /// then calls the optional completion action. RefreshData(StaffTileModel) merges into the
    /// existing models instead of clearing them.
    /// </summary>
    internal void LoadAssignments([NotNull] StaffTileModel staffTileModel, Action onLoadAssignmentsComplete = null)
    {
      _readQueue.EnqueueSkippableFunction(
        () => new AssignmentsData(DataService.Clone()).GetStaffAssignments(staffTileModel.StaffKey,
          _optionsControl.AssignmentDateTimeRangeLocalResolved, _optionsControl.AssignmentApplyFilterEventArgsResolved,
          staffTileModel.ResultLimit, staffTileModel.ItemSort),
        assignmentTable =>
        {
          staffTileModel.Assignments.Clear();

          foreach (var assignmentModel in AssignmentsData.CreateStaffAssignmentModels(staffTileModel, assignmentTable))
            staffTileModel.Assignments.Add(assignmentModel);

          if (onLoadAssignmentsComplete != null) onLoadAssignmentsComplete();
        });
    }

    /// <summary>
    /// Updates the options control's scheduled date range source before refreshing, so the
    /// group-by-week controllers read current ranges.
    /// </summary>
    public void RefreshData(bool fullRefreshGrids)
    {
      _optionsControl.UpdateScheduleDateRangeDataSource();

      RefreshData(null, fullRefreshGrids);
    }

    /// <summary>
    /// Does nothing while settings are being restored or after disposal. On the first call it only
    /// marks the view initialized and calls HandleViewOrModeChange, which comes back here through
    /// the public overload. For example, RefreshData(false) sets _initialized, then
    /// HandleViewOrModeChange(false) sets visibility and calls RefreshData(false) again, which now
    /// passes the check and loads data.
    /// </summary>
    private void RefreshData(int? scheduleItemKeyToRefresh, bool fullRefreshGrids)
    {
      if (_restoringSettings.Value || IsDisposed) return;

      if (!_initialized)
      {
        _initialized = true;

        HandleViewOrModeChange(fullRefreshGrids);

        return;
      }

      // Pending reads are cancelled before new ones are queued, so callbacks for the old view or
      // mode do not overwrite the new data.
      _readQueue.CancelAllTasksAsync();

      // In both views, the two target-date modes load staff through RefreshStaffTiles, while
      // ScheduledDateRange hands off to the group-by-week controller for that view. BeginInvoke
      // defers each load until the current UI event has finished.
      if (_optionsControl.ViewMode == AssignmentsViewViewMode.Tiles)
      {
        if ((_optionsControl.DateMode == AssignmentsViewDateMode.RankOnlyEligbleTarget) || (_optionsControl.DateMode == AssignmentsViewDateMode.TargetDateRange))
        {
          BeginInvoke(new Action(RefreshStaffTiles));
        }
        else if (_optionsControl.DateMode == AssignmentsViewDateMode.ScheduledDateRange)
        {
          BeginInvoke(new Action(() => _groupByWeekTilePanelController.RefreshData()));
        }
      }
      else if (_optionsControl.ViewMode == AssignmentsViewViewMode.Grid)
      {
        if ((_optionsControl.DateMode == AssignmentsViewDateMode.RankOnlyEligbleTarget) || (_optionsControl.DateMode == AssignmentsViewDateMode.TargetDateRange))
        {
          BeginInvoke(new Action(RefreshStaffTiles));
        }
        else if (_optionsControl.DateMode == AssignmentsViewDateMode.ScheduledDateRange)
        {
          BeginInvoke(new Action(_groupByWeekGridViewController.RefreshData));
        }
      }

      BeginInvoke(new Action(RefreshQualifiedIndicators));

      // In scheduled date range mode the schedule grids allow one selected row at a time; in the
      // target-date modes they allow extended selection.
      // _scheduleItemUrgentTabControl_SelectionDrag builds different drag payloads for these
      // modes.
      var selectType = _optionsControl.DateMode == AssignmentsViewDateMode.ScheduledDateRange ? SelectType.SingleAutoDrag : SelectType.ExtendedAutoDrag;

      _scheduleItemUrgentTabControl.ScheduleItemsGrid.DisplayLayout.Override.SelectTypeRow = selectType;
      _scheduleItemUrgentTabControl.UrgentGrid.DisplayLayout.Override.SelectTypeRow = selectType;

      // A known key refreshes only that schedule item. Otherwise both grids are refreshed, fully
      // or not as the caller asked.
      if(scheduleItemKeyToRefresh != null)
      {
        RefreshScheduleItemGridData(scheduleItemKeyToRefresh);
      }
      else
      {
        _scheduleItemUrgentTabControl.RefreshGrids(fullRefreshGrids);
      }
    }

    /// <summary>
    /// Does nothing when no schedule item is selected. Otherwise it queries, on a cloned data
    /// service, the staff qualified for that item. The callback picks a target by the same mode
    /// table as RefreshData: the tile model in target-date modes, or the matching group-by-week
    /// controller in ScheduledDateRange. The key is copied into a local first so that a later
    /// selection change does not alter the query already queued. The key list is a deferred LINQ
    /// Select over the returned table.
    /// </summary>
    private void RefreshQualifiedIndicators()
    {
      var scheduleItemKey = QualifiedStaffScheduleItemKey;

      if (scheduleItemKey.HasValue)
      {
        _readQueue.EnqueueSkippableFunction(
          () =>
          {
            // Restriction
            var restriction = ScheduleItem.GetQualifiedStaffRestrictionForScheduleItem(DataService.Clone(), scheduleItemKey.Value);

            // Get table
            var tbl = DataService.Clone().QueryTable(
              Entities.Staff
                .Restrict(restriction)
                .DropAllBut(Fields.StaffKey));

            return tbl.AsEnumerable().Select(row => row.Field<int>("staff_KEY"));
          },
          qualifiedStaffKeys =>
          {
            if (_optionsControl.ViewMode == AssignmentsViewViewMode.Tiles)
            {
              if ((_optionsControl.DateMode == AssignmentsViewDateMode.RankOnlyEligbleTarget) || (_optionsControl.DateMode == AssignmentsViewDateMode.TargetDateRange))
              {
                TileViewModel.UpdateQualifiedStatus(qualifiedStaffKeys);
              }
              else if (_optionsControl.DateMode == AssignmentsViewDateMode.ScheduledDateRange)
              {
                _groupByWeekTilePanelController.UpdateQualifiedStatus(qualifiedStaffKeys);
              }
            }
            else if (_optionsControl.ViewMode == AssignmentsViewViewMode.Grid)
            {
              if ((_optionsControl.DateMode == AssignmentsViewDateMode.RankOnlyEligbleTarget) || (_optionsControl.DateMode == AssignmentsViewDateMode.TargetDateRange))
              {
                TileViewModel.UpdateQualifiedStatus(qualifiedStaffKeys);
              }
              else if (_optionsControl.DateMode == AssignmentsViewDateMode.ScheduledDateRange)
              {
                _groupByWeekGridViewController.RefreshQualifiedIndicator(qualifiedStaffKeys);
              }
            }
          });
      }
    }

    /// <summary>
    /// The staff restriction, date range and visible grid columns are read on the UI thread before
    /// queuing. In Tiles mode the query is capped at TileViewSelectedStaffMax rows, in Grid mode it
    /// is not capped. The callback binds whichever view is active to StaffModels and merges the
    /// result into it. In Tiles mode it also returns the selected tiles to Normal state. It then
    /// queues an assignment reload for every staff model.
    /// </summary>
    private void RefreshStaffTiles()
    {
#pragma warning disable 612,618
      var staffRestriction = Fields.StaffKey.In(_optionsControl.StaffKeys.Select(x => (Expression) x));
#pragma warning restore 612,618

      var targetHourDateRangeForRestriction = _optionsControl.AssignmentDateRangeLocalResolved;
      
      var visibleColumns = GroupByWeekGridController.GetVisibleColumnKeys(_assignmentsGrid, 0);

      _readQueue.EnqueueSkippableFunction(() => _optionsControl.ViewMode != AssignmentsViewViewMode.Tiles ? new AssignmentsData(DataService.Clone()).GetStaff(staffRestriction, null, targetHourDateRangeForRestriction, visibleColumns)
        : new AssignmentsData(DataService.Clone()).GetStaff(staffRestriction, TileViewSelectedStaffMax, targetHourDateRangeForRestriction, visibleColumns), dataTable =>
        {
          if (_optionsControl.ViewMode == AssignmentsViewViewMode.Tiles)
            _tilePanel.DataSource = TileViewModel.StaffModels;
          else
            _assignmentsGrid.DataSource = TileViewModel.StaffModels;

          TileViewModel.MergeStaffModels(dataTable, false, _optionsControl.StaffKeys);

          if (_optionsControl.ViewMode == AssignmentsViewViewMode.Tiles)
            _tilePanel.SetTileState(_optionsControl.StaffKeys, TileState.Normal);

          foreach (var model in TileViewModel.StaffModels)
            RefreshData(model);
        });
    }

    /// <summary>
    /// Only staff already in the cached StaffModels are refreshed. An unknown key does nothing, and
    /// if several models share a key, only the first one is used.
    /// </summary>
    internal void RefreshData(int staffKey)
    {
      // Refresh only those from the cached data
      var m = TileViewModel.StaffModels.Where(model => model.StaffKey == staffKey).FirstOrDefault();

      if(m != null)
      {
        RefreshData(m);
      }
    }

    /// <summary>
    /// Same query as LoadAssignments, but the result goes to the model's MergeAssignmentModels
    /// rather than clearing and refilling, and there is no completion action.
    /// </summary>
    private void RefreshData(StaffTileModel staffModel)
    {
      _readQueue.EnqueueSkippableFunction(
        () => new AssignmentsData(DataService.Clone()).GetStaffAssignments(staffModel.StaffKey,
          _optionsControl.AssignmentDateTimeRangeLocalResolved, _optionsControl.AssignmentApplyFilterEventArgsResolved,
          staffModel.ResultLimit, staffModel.ItemSort), staffModel.MergeAssignmentModels);
    }

    private void RefreshScheduleItemGridData()
    {
      RefreshScheduleItemGridData(null);
    }
    /// <summary>
    /// A null key refreshes the grids as a whole. A value asks the urgent tab control to refresh
    /// just that schedule item.
    /// </summary>
    internal void RefreshScheduleItemGridData(int? scheduleItemKeyToRefresh)
    {
      _scheduleItemUrgentTabControl.RefreshGrids(scheduleItemKeyToRefresh);
    }

    /// <summary>
    /// Skipped while any parent is in design mode. It expects OnLoad to have run, because the
    /// grid-mode group-by-week controller is created there. The dock pane caption becomes the
    /// plural glossary term only if the first dock area has a pane. The final row refresh re-fires
    /// InitializeRow so icons and tooltips are rebuilt in the new language.
    /// </summary>
    public void PerformTranslation()
    {
      if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
        return;

      var plural = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduleItem).Plural;

      if (ultraDockManager1.DockAreas.Count > 0 && ultraDockManager1.DockAreas[0].Panes.Count > 0)
      {
        ultraDockManager1.DockAreas[0].Panes[0].Text = plural;
      }

      _groupByWeekGridViewController.PerformTranslation();

      noStaffUltraLabel.Text = StringFormatter.Format(Strings.CalendarScreens_NoStaffSelectedLabelText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);

      _contextMenuManager.PerformTranslation();
      TranslateColumns();

      ScheduleItemUrgentTabControl.ResetGridRowToolTip(_assignmentsGrid, null);

      _assignmentsGrid.Rows.Refresh(RefreshRow.FireInitializeRow);
    }

    #region Drag Drop Code

    /// <summary>
    /// Does nothing if the band has no column with that name. The cell value is cast straight to
    /// ScheduleItemType to choose the icon, and the row tooltip is set to the translated type name
    /// only when asked.
    /// </summary>
    internal static void SetScheduleItemIcon(InitializeRowEventArgs e, string columnName, bool setToolTip)
    {
      if (!e.Row.Band.Columns.Exists(columnName)) return;

      var cell = e.Row.Cells[columnName];
      var scheduleItemType = (ScheduleItemType)cell.Value;
      cell.Appearance.Image = ScheduleItemIcons.GetScheduleItemTypeImage(scheduleItemType);
      if (setToolTip)
        e.Row.ToolTipText = EnumCache.GetTranslatedEnumDescription(scheduleItemType);
    }

    /// <summary>
    /// Starts a drag from the schedule or urgent grid. The drag is refused when the sender is not a
    /// grid, nothing is selected, or any selected row is a group-by row. In the target-date modes
    /// only the first selected row object is dragged, which the assignments grid reads as an
    /// UltraGridRow. In ScheduledDateRange mode a list built from the selected rows'
    /// ScheduleItemModelWithHours objects is dragged instead; rows holding another type become null
    /// entries.
    /// </summary>
    private void _scheduleItemUrgentTabControl_SelectionDrag(object sender, CancelEventArgs e)
    {
      var grid = sender as UltraGrid;

      if (grid == null) return;
      
      var selected = grid.Selected;
      
      if (selected != null && selected.Rows.Count > 0)
      {
        if (selected.Rows.Cast<UltraGridRow>().Where(row => row.IsGroupByRow).Any()) return;

        if ((_optionsControl.DateMode == AssignmentsViewDateMode.RankOnlyEligbleTarget) || (_optionsControl.DateMode == AssignmentsViewDateMode.TargetDateRange))
        {
          grid.DoDragDrop(selected.Rows[0], DragDropEffects.Move);
        }
        else if (_optionsControl.DateMode == AssignmentsViewDateMode.ScheduledDateRange)
        {
          grid.DoDragDrop(selected.Rows.Cast<UltraGridRow>().Select(gridRow => gridRow.ListObject as ScheduleItemModelWithHours).ToList(), DragDropEffects.Move);
        }
      }
    }

    /// <summary>
    /// The schedule grids accept a drop only for an assignment row or a list of group-by-week
    /// entries. A row dragged out of the schedule grid itself holds a ScheduleItemModelWithHours,
    /// so GetAssignment returns null and the effect is None.
    /// </summary>
    private void _scheduleItemUrgentTabControl_DragOver(object sender, DragEventArgs e)
    {
      e.Effect = (GetAssignment(e) != null || GetDragData<List<GroupByWeekEntryModel>>(e) != null) ? DragDropEffects.Move : DragDropEffects.None;
    }

    /// <summary>
    /// An assignment row is checked before a list of group-by-week entries, and at most one of the
    /// two handlers runs per drop.
    /// </summary>
    private void _scheduleItemUrgentTabControl_DragDrop(object sender, DragEventArgs e)
    {
      var assignment = GetAssignment(e);
      if (assignment != null)
      {
        HandleDroppedAssignment(assignment);
        return;
      }

      var entries = GetDragData<List<GroupByWeekEntryModel>>(e);
      if (entries != null)
      {
        HandleDroppedEntries(entries);
        return;
      }
    }

    /// <summary>
    /// All dropped entries are deleted in one call on this view's data service. If anything fails,
    /// only the first error is translated and shown. No reload is queued here.
    /// </summary>
    private void HandleDroppedEntries([NotNull] IEnumerable<GroupByWeekEntryModel> entries)
    {
      var results = ScheduleItemData.DeleteAssignments(DataService, entries.Cast<IScheduleItemKeyModel>());

      if (results.HasErrors)
      {
        var format = Strings.ManageStaff_AssignmentsView_DeleteAndUnassigneScheduleEntryError;

        var message = StringFormatter.Format(format, Environment.NewLine, GlossaryTerms.Instance.Translate(DataSetTools.GetFirstError(results)));

        ShowError(this, message);
      }
    }

    /// <summary>
    /// Unassigns on this view's own data service. The staff's assignments and the schedule grids
    /// are reloaded afterwards even when an error was shown.
    /// </summary>
    private void HandleDroppedAssignment(AssignmentModel assignment)
    {
      if (assignment == null) return;

      // Unassign the dropped assignment
      var error = new AssignmentsData(DataService).Unassign(assignment);

      // Unassigning will remove a row from the schedule items grid, so
      // remember what has been dragged to the schedule items grid if it was 
      // dragged within a staff's visible assignment list. Refresh the respective
      // staff panel. When we get the assignments table from the data base, the
      // unassigned schedule item will not be part of the resulting query. This
      // means the row won't be there to select after refreshing the grid.
      // There will be an error when we try to select that nonexistent key,
      // so prevent that from happening.
      var selectedRows =
        ScheduleItemSelectionModel.ScheduleItemsDataSet.Tables["Selected__Schedule_Item"].Rows.Find(assignment.ScheduleItemKey);

      // Find on the table's primary key returns null when the item is not in the selection yet. In
      // that case the item is put into the selection and the schedule grids are refreshed, so the
      // unassigned item can be found there.
      if (selectedRows == null)
      {
        ScheduleItemSelectionModel.SetSelectedScheduleItemKeys(
          new[] { assignment.ScheduleItemKey });

        BeginInvoke(new Action(RefreshScheduleItemGridData));
      }

      if (error != null) ShowError(this, StringFormatter.Format(Strings.ManageStaff_AssignmentsView_UnassignAssignmentError,
        Environment.NewLine, GlossaryTerms.Instance.Translate(error)));

      BeginInvoke(new Action(() =>
      {
        LoadAssignments(assignment.Staff);

        RefreshScheduleItemGridData();
      }));
    }

    /// <summary>
    /// Returns the assignment behind a dragged grid row, or null when the drag holds no row or the
    /// row holds something else.
    /// </summary>
    [CanBeNull]
    private static AssignmentModel GetAssignment([NotNull] DragEventArgs e)
    {
      var gridRow = GetDragData<UltraGridRow>(e);

      if (gridRow == null)
        return null;

      return gridRow.ListObject as AssignmentModel;
    }
    #endregion

    /// <summary>
    /// A Description column gets the staff caption in band 0 and the schedule item caption in band
    /// 2; a Description column in any other band keeps its caption. The supervisor and staff level
    /// captions are built from glossary terms, and every other column gets its caption from
    /// GridColumnCaptionSetter. Band 0's own header shows the singular staff term.
    /// </summary>
    private void TranslateColumns()
    {
      var glossaryTerms = GlossaryTerms.Instance;

      foreach (var band in _assignmentsGrid.DisplayLayout.Bands)
      {
        foreach (UltraGridColumn column in band.Columns)
        {
          if (column.Key == "Description")
          {
            if (band.Index == 0)
            {
              column.Header.Caption = StringFormatter.Format(SetupStrings.ManageStaff_AssignmentsGrid_StaffDescription, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
            }
            else if (band.Index == 2)
            {
              column.Header.Caption = Formatter.CurrentUICulture.GetCaption("Schedule_Item", (string)ScheduleItemEntity.Description);
            }
          }
          else if (column.Key == "SupervisorDescription")
          {
            column.Header.Caption = StringFormatter.Format(SetupStrings.ManageStaff_AssignmentsGrid_SupervisorDescription, glossaryTerms.GetGlossaryTerm(CustomTerm.Supervisor).Singular);
          }
          else if (column.Key == "StaffLevelId")
          {
            column.Header.Caption = StringFormatter.Format(Strings.ManageStaff_ScheduleItemGrid_StaffLevelID, glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular,
              glossaryTerms.GetGlossaryTerm(CustomTerm.Level).Singular);
          }
          else
          {
            GridColumnCaptionSetter.SetCaption(column);
          }
        }

        if (band.Index == 0)
          band.Header.Caption = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular;
      }
    }

    /// <summary>
    /// In the top band every column starts hidden and left out of the column chooser.
    /// AssignedHours, Description, StaffId and IsQualifiedDisplayText are then shown. StaffLevelId,
    /// the supervisor columns and TargetHours stay hidden and out of the chooser. Any other column
    /// ends up hidden but can be picked in the column chooser, because only those reach the last
    /// statement of the loop.
    /// </summary>
    private void _assignmentsGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      var topBand = e.Layout.Bands[0];

      e.Layout.Override.ExpansionIndicator = ShowExpansionIndicator.CheckOnExpand;
      e.Layout.GroupByBox.ShowBandLabels = ShowBandLabels.None;
      e.Layout.Override.AllowGroupBy = DefaultableBoolean.True;
      topBand.Override.SelectTypeRow = SelectType.ExtendedAutoDrag;

      // Add column chooser display override for band 0.
      GridEffects.ApplyColumnChooserEffectToTopBandOnly(topBand);

      // Setup Top Band
      foreach (var column in topBand.Columns)
      {
        column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
        column.Hidden = true;
        column.AllowGroupBy = DefaultableBoolean.True;

        if (column.Key == "AssignedHours")
        {
          GridEffects.SetColumnCalculatorHours(column, ScheduleItemAssignmentEntity.ScheduleItemAssignmentAssignedHours);

          column.Hidden = false;
          continue;
        }

        if (column.Key == "Description")
        {
          column.Hidden = false;
          continue;
        }

        if (column.Key == "StaffId")
        {
          column.Hidden = false;
          continue;
        }

        if (column.Key == "StaffLevelId" || column.Key == "SupervisorId" || column.Key == "SupervisorDescription")
          continue;

        if (column.Key == "TargetHours")
        {
          column.CellAppearance.TextHAlign = HAlign.Right;
          GridEffects.SetColumnCalculatorHours(column, StaffTargetEntity.TargetHours);
          continue;
        }

        if (column.Key == "IsQualifiedDisplayText")
        {
          column.Hidden = false;
          continue;
        }

        column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
      }

      GridEffects.SetColumnVisibleOrder(topBand.Columns, 
        "StaffId", "Description", "AssignedHours", "IsQualifiedDisplayText");

      // Setup Assignment Band
      var assignmentBand = e.Layout.Bands["Assignments"];

      assignmentBand.Override.TipStyleCell = TipStyle.Hide;

      // UserRank sorts with an active-rank comparer. AssignedHoursText gets a decimal comparer
      // keyed on AssignedHoursCore.
      assignmentBand.Columns["UserRank"].SortComparer = new ScheduleItemAssignmentActiveRankSortComparer("UserRank");
      assignmentBand.Columns["AssignedHoursText"].SortComparer = new DifferentColumnSortComparer<decimal>(
          "AssignedHoursCore");

      assignmentBand.Override.SelectTypeRow = SelectType.ExtendedAutoDrag;

      GridEffects.ApplyTransparentTextEffect(assignmentBand, "ScheduleItemTypeKey");

      var VISIBLECOLUMNKEYS = new[]{
        "UserRank", "ScheduleItemTypeKey",
        "ClientSort", "Description", "TrackingDescription",
        "AssignedHoursText", "TargetStartDateLocal",
        "TargetCompleteDateLocal"};

      foreach (var c in assignmentBand.Columns.Cast<UltraGridColumn>())
      {
        // A column the shared configure call rejects is hidden but left available in the column
        // chooser. An accepted column is shown only if its key is in VISIBLECOLUMNKEYS.
        if (!AssignmentsGridWithResultLimitPanelControl.ConfigureScheduleItemColumn(c))
        {
          c.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
          c.Hidden = true;
          continue;
        }

        c.Hidden = !VISIBLECOLUMNKEYS.Contains(c.Key);
      }

      // check mark icon columns for boolean columns
      GridEffects.ApplyBooleanCheckImageColumnEffect(assignmentBand);

      GridEffects.SetColumnVisibleOrder(assignmentBand.Columns, VISIBLECOLUMNKEYS);

      // Assignments are sorted by UserRank ascending; the second argument of Add is the descending
      // flag.
      assignmentBand.SortedColumns.Add("UserRank", false);

      // Every band other than staff and Assignments is hidden, though its columns stay available
      // in the column chooser.
      foreach (var band in e.Layout.Bands)
      {
        if (band == topBand || band == assignmentBand) continue;

        band.Hidden = true;

        foreach (UltraGridColumn c in band.Columns)
          c.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
      }

      // Set the grid settings for preferences
      _assignmentsGrid.GridSettings = new CommonGridSettings("ManageStaffScreen.AssignmentsTab.GridMode.AssignmentsGrid");

      TranslateColumns();
    }

    /// <summary>
    /// Only assignment rows get the schedule item type icon and tooltip; staff rows are left as
    /// they are.
    /// </summary>
    private void _assignmentsGrid_InitializeRow(object sender, InitializeRowEventArgs e)
    {
      if (e.Row.Band.Key == "Assignments")
        ScheduleItemsView.SetScheduleItemIconAndToolTip(e, "ScheduleItemTypeKey");
    }

    /// <summary>
    /// Makes the urgent tab visible before refreshing it, forcing the refresh when asked.
    /// </summary>
    internal void SetUrgentTabVisibilityAndRefresh(bool forceRefresh)
    {
      _scheduleItemUrgentTabControl.SetUrgentTabVisibility(true);
      _scheduleItemUrgentTabControl.RefreshUrgent(forceRefresh);
    }

    /// <summary>
    /// Widens the minimum tile width by 100 pixels, for example from 465 to 565.
    /// </summary>
    public void IncreasePanelWidth()
    {
      ChangeMinimumTileWidth(100);
    }

    public void DecreasePanelWidth()
    {
      ChangeMinimumTileWidth(-100);
    }

    /// <summary>
    /// Uses checked arithmetic, so an overflowing width throws instead of wrapping. A result of
    /// zero or less is ignored, so starting at 100, a decrease to 0 changes nothing. The new width
    /// is saved at once.
    /// </summary>
    private void ChangeMinimumTileWidth(int scaleFactor)
    {
      var newWidth = checked(_tilePanel.MinimumTileSize.Width + scaleFactor);

      if (newWidth <= 0) return;

      _tilePanel.MinimumTileSize = new Size(newWidth, _tilePanel.MinimumTileSize.Height);
      _settings.SetInt32("MinimumTileWidth", _tilePanel.MinimumTileSize.Width);

      // Call the refresh, so that the panels have there positions properly updated.
      RefreshData(false);
    }

    #region Settings

    /// <summary>
    /// Like the three dock manager handlers below, this saves the whole dock layout on every change
    /// unless a restore is in progress.
    /// </summary>
    private void dockableControlPane_SubObjectPropChanged(Infragistics.Shared.PropChangeInfo propChange)
    {
      if (_restoringSettings.Value) return;
      SaveDockManagerSettings();
    }

    private void ultraDockManager1_PropertyChanged(object sender, Infragistics.Win.PropertyChangedEventArgs e)
    {
      if (_restoringSettings.Value) return;
      SaveDockManagerSettings();
    }

    private void ultraDockManager1_AfterSplitterDrag(object sender, Infragistics.Win.UltraWinDock.PanesEventArgs e)
    {
      if (_restoringSettings.Value) return;
      SaveDockManagerSettings();
    }

    private void ultraDockManager1_AfterDockChange(object sender, Infragistics.Win.UltraWinDock.PaneEventArgs e)
    {
      if (_restoringSettings.Value) return;
      SaveDockManagerSettings();
    }

    /// <summary>
    /// Persists only large tile position, maximum rows and maximum visible large tiles, matching
    /// them by the property id's string form. Changes without a property id, or during a restore,
    /// are ignored.
    /// </summary>
    private void _tilePanel_PropertyChanged(object sender, Infragistics.Win.PropertyChangedEventArgs e)
    {
      if (_restoringSettings.Value) return;
      if (e.ChangeInfo.PropId == null) return;

      if (e.ChangeInfo.PropId.ToString() == "LargeTilePosition")
      {
        _settings.SetEnumeration("LargeTilePosition", _tilePanel.LargeTilePosition);
      }

      if (e.ChangeInfo.PropId.ToString() == "MaximumRows")
      {
        _settings.SetInt32("MaximumRows", _tilePanel.MaximumRows);
      }

      if (e.ChangeInfo.PropId.ToString() == "MaximumVisibleLargeTiles")
      {
        _settings.SetInt32("MaxNumberLargeTiles", _tilePanel.MaximumVisibleLargeTiles);
      }
    }

    #endregion

    /// <summary>
    /// Setting the same value does nothing. A new value, including null, re-queries the qualified
    /// staff indicators.
    /// </summary>
    private int? QualifiedStaffScheduleItemKey
    {
      get { return _qualifiedStaffScheduleItemKey; }

      set
      {
        if (value == _qualifiedStaffScheduleItemKey) return;

        _qualifiedStaffScheduleItemKey = value;
        OnQualifiedStaffScheduleItemKeyChanged();
      }
    }

    private void OnQualifiedStaffScheduleItemKeyChanged()
    {
      RefreshQualifiedIndicators();
    }

    /// <summary>
    /// A null model passes a null key, so every schedule grid is refreshed rather than one item.
    /// </summary>
    private void _scheduleItemUrgentTabControl_RefreshRow(object sender, ModelEventArgs<ScheduleItemModelWithHours> e)
    {
      RefreshData(e.Model?.ScheduleItemKey, false);
    }

    /// <summary>
    /// A null or group-by row clears the key. Otherwise the key comes from the row's own
    /// ScheduleItemKey column or, failing that, its parent row's. If neither has the column, the
    /// key is left as it was. The resulting key, null included, is saved so it can be restored at
    /// the next load.
    /// </summary>
    private void _scheduleItemUrgentTabControl_RowActivated(object sender, RowEventArgs e)
    {
      var row = e.Row;

      if (row == null || row.IsGroupByRow)
        QualifiedStaffScheduleItemKey = null;
      else if (row.Band.Columns.Exists("ScheduleItemKey"))
        QualifiedStaffScheduleItemKey = (int)row.Cells["ScheduleItemKey"].Value;
      else if (row.ParentRow != null && row.ParentRow.Band.Columns.Exists("ScheduleItemKey"))
        QualifiedStaffScheduleItemKey = (int)row.ParentRow.Cells["ScheduleItemKey"].Value;

      _settings.SetInt32("SelectedScheduleItemKey", QualifiedStaffScheduleItemKey);
    }

    /// <summary>
    /// Read from the application config on each access, defaulting to 25 staff.
    /// </summary>
    private static int TileViewSelectedStaffMax { get { return AppConfigFile.GetKeyData("ManageStaffSelectedStaffMax", 25); } }

    /// <summary>
    /// True when the options control has at least one staff key selected.
    /// </summary>
    private bool StaffSelected { get { return _optionsControl.StaffKeys.Any(); } }

    /// <summary>
    /// Ignored during a restore. It cancels queued reads and unbinds all three views first, so the
    /// view that is about to show has no stale rows. Visibility comes from the view and date modes.
    /// The tile panel also needs at least one staff member selected, and the no-staff panel shows
    /// when none is. The warning appears only over visible tiles when too many staff are selected:
    /// for example, 30 selected with a limit of 25 shows it.
    /// </summary>
    private void HandleViewOrModeChange(bool fullRefreshGrids)
    {
      if (_restoringSettings.Value)
        return;

      _readQueue.CancelAllTasksAsync();

      _assignmentsGrid.DataSource = null;
      _tilePanel.DataSource = null;
      _groupByWeekGridModeGrid.DataSource = null;

      SuspendLayout();
      _groupByWeekGridModeGrid.Visible = _optionsControl.ViewMode == AssignmentsViewViewMode.Grid && (_optionsControl.DateMode == AssignmentsViewDateMode.ScheduledDateRange || _optionsControl.DateMode == AssignmentsViewDateMode.TargetDateRange);
      _assignmentsGrid.Visible = _optionsControl.ViewMode == AssignmentsViewViewMode.Grid && ((_optionsControl.DateMode == AssignmentsViewDateMode.TargetDateRange) || (_optionsControl.DateMode == AssignmentsViewDateMode.RankOnlyEligbleTarget));
      _tilePanel.Visible = _optionsControl.ViewMode == AssignmentsViewViewMode.Tiles && StaffSelected;
      noStaffPanel.Visible = !StaffSelected;
      _staffCountWarningPanel.Visible = _tilePanel.Visible && _optionsControl.StaffKeys.Count() > TileViewSelectedStaffMax;

      if (_staffCountWarningPanel.Visible)
      {
        // The warning icon is loaded only the first time the warning is shown, then reused.
        if (_staffCountWarningPictureBox.Image == null)
        {
          _staffCountWarningPictureBox.Image = Loader.LoadImage("Information");
        }

        _staffCountWarningLabel.Text = StringFormatter.Format(Strings.ManageStaff_AssignmentsView_TileModeMaxStaffErrorMessage,
          Formatter.FormatInteger(TileViewSelectedStaffMax), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
      }

      // Visible views fill the panel and come to the front. Hidden ones are undocked and sent to
      // the back, so they do not take space in the layout.
      foreach (var c in new Control[] { _groupByWeekGridModeGrid, _assignmentsGrid, _tilePanel })
        if (c.Visible)
        {
          c.Dock = DockStyle.Fill;
          c.BringToFront();
        }
        else
        {
          c.Dock = DockStyle.None;
          c.SendToBack();
        }
      ResumeLayout();

      // Calls the public RefreshData, which also updates the scheduled date range source.
      RefreshData(fullRefreshGrids);
    }

    /// <summary>
    /// Shows the column chooser as two lists, with a separate chooser for each band.
    /// </summary>
    private void _assignmentsGrid_BeforeColumnChooserDisplayed(object sender, BeforeColumnChooserDisplayedEventArgs e)
    {
      e.Dialog.ColumnChooserControl.Style = ColumnChooserStyle.HorizontalDualSelect;
      e.Dialog.ColumnChooserControl.MultipleBandSupport = MultipleBandSupport.SeparateColumnChooser;
    }

    /// <summary>
    /// Handles right clicks only, finding the row from the cursor's screen position. Right-clicking
    /// an assignment that is not yet selected makes it the only selection, while an
    /// already-selected assignment keeps the multi-selection. Either way it becomes the active row.
    /// Right-clicking a staff row or empty space clears the selection.
    /// </summary>
    private void _assignmentsGrid_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Right)
        return;

      var row = GridEffects.GetGridRowFromScreenPoint(_assignmentsGrid, Cursor.Position.X, Cursor.Position.Y);

      if (row != null)
      {
        if (row.ListObject is AssignmentModel)
        {
          if (!row.Selected)
          {
            _assignmentsGrid.Selected.Rows.Clear();
            row.Selected = true;
          }
          _assignmentsGrid.ActiveRow = row;
        }
        else
          _assignmentsGrid.Selected.Rows.Clear();
      }
      else
        _assignmentsGrid.Selected.Rows.Clear();

    }

    /// <summary>
    /// Disables the tooltip cached on the row that the mouse entered last.
    /// </summary>
    private void _assignmentsGrid_MouseLeaveElement(object sender, UIElementEventArgs e)
    {
      AssignmentsMouseLeaveElementHandler(e, AssignmentsRowUnderCursor);
    }

    /// <summary>
    /// The row under the mouse as recorded by MouseEnterElement, so the tooltip cached on it can be
    /// turned off when the mouse leaves.
    /// </summary>
    [CanBeNull]
    private UltraGridRow AssignmentsRowUnderCursor { get; set; }

    /// <summary>
    /// Only row elements count. If the row has no cached tooltip in its Tag, nothing happens.
    /// </summary>
    internal static void AssignmentsMouseLeaveElementHandler([NotNull] UIElementEventArgs e, [CanBeNull] UltraGridRow row)
    {
      if (e.Element.GetType() != typeof(RowUIElement))
        return;

      if (row == null)
        return;

      var info = row.Tag as UltraToolTipInfo;
      if (info != null) info.Enabled = DefaultableBoolean.False;
    }

    /// <summary>
    /// Only row elements are handled. The row is remembered so the matching leave event can disable
    /// its tooltip.
    /// </summary>
    private void _assignmentsGrid_MouseEnterElement(object sender, UIElementEventArgs e)
    {
      if (e.Element.GetType() != typeof(RowUIElement))
        return;

      AssignmentsRowUnderCursor = (UltraGridRow)e.Element.GetContext(typeof(UltraGridRow));

      if (AssignmentsRowUnderCursor == null)
        return;

      AssignmentsMouseEnterElementHandler(_assignmentsGrid, AssignmentsRowUnderCursor, _toolTipManager);
    }

    /// <summary>
    /// Only assignment rows get a tooltip. The tooltip is built once and cached in the row's Tag,
    /// then turned on again on later hovers. The manager's image is set again on each hover from
    /// the row's schedule item type.
    /// </summary>
    internal static void AssignmentsMouseEnterElementHandler([NotNull] CommonAccessGrid grid, [NotNull] UltraGridRow row, [NotNull] UltraToolTipManager toolTipManager)
    {
      var assignment = row.ListObject as AssignmentModel;

      if (assignment == null) return;

      toolTipManager.Appearance.Image = ScheduleItemIcons.GetScheduleItemTypeImage((ScheduleItemType)row.Cells["ScheduleItemTypeKey"].Value);

      var tt = row.Tag as UltraToolTipInfo;
      if (tt == null)
      {
        tt = ToolTipFactory.CreateAssignmentToolTip(assignment.ClientSort, assignment.ClientId, assignment.EngagementDescription,
          assignment.EngagementId, assignment.ActivityDescription, assignment.ActivityId,
          assignment.ScheduleItemTypeDescription, assignment.Description, assignment.TargetStartDateLocal,
          assignment.TargetCompleteDateLocal, assignment.TrackingDescription,
          assignment.PriorityDescription, assignment.Note, assignment.UserRank);

        row.Tag = tt;
      }

      tt.Enabled = DefaultableBoolean.True;
      toolTipManager.SetUltraToolTip(grid, tt);
    }

    /// <summary>
    /// Refuses the drop unless the drag holds a grid row and the point is over a staff row or an
    /// assignment row. The target staff is either that staff row or the assignment's owner, and the
    /// final decision is made by AssignmentsGridDragOverHandler.
    /// </summary>
    private void _assignmentsGrid_DragOver(object sender, DragEventArgs e)
    {
      var gridRow = GetDragData<UltraGridRow>(e);
      if (gridRow == null)
      {
        e.Effect = DragDropEffects.None;
        return;
      }

      var rowUnder = GridEffects.GetGridRowFromScreenPoint(_assignmentsGrid, e.X, e.Y);
      if (rowUnder == null)
      {
        e.Effect = DragDropEffects.None;
        return;
      }

      var staffTileModel = rowUnder.ListObject as StaffTileModel;
      if (staffTileModel == null)
      {
        var assignment = rowUnder.ListObject as AssignmentModel;
        if (assignment != null)
            staffTileModel = assignment.Staff;
        else
        {
          e.Effect = DragDropEffects.None;
          return;
        }
      }

      AssignmentsGridDragOverHandler(e, gridRow, staffTileModel);
    }

    /// <summary>
    /// For example, an assignment of staff 5 dragged over staff 5 is accepted even though the item
    /// is already there, because this is a rerank. A schedule item with key 42 dragged onto staff
    /// 7, who already has an assignment for 42, is refused.
    /// </summary>
    internal static void AssignmentsGridDragOverHandler([NotNull] DragEventArgs e, [NotNull] UltraGridRow gridRow, [NotNull] StaffTileModel staffTileModel)
    {
      int? staffKey = null;
      int? scheduleItemKey = null;

      var assignmentModel = gridRow.ListObject as AssignmentModel;
      if (assignmentModel != null)
      {
        scheduleItemKey = assignmentModel.ScheduleItemKey;
        staffKey = assignmentModel.Staff.StaffKey;
      }

      var scheduleItemWithHoursModel = gridRow.ListObject as ScheduleItemModelWithHours;
      if (scheduleItemWithHoursModel != null)
      {
        scheduleItemKey = scheduleItemWithHoursModel.ScheduleItemKey;
      }

      // True when the scheduleItem is from staffModel, which lets the user move
      // the assignment as much as they want.
      var assignmentFromStaff = staffKey != null && staffKey == staffTileModel.StaffKey;

      // True when the schedule item is already present in the desired staff's tile, which
      // is not allowed
      var assignedAlready = scheduleItemKey != null && staffTileModel.Assignments.Any(assignment => assignment.ScheduleItemKey == scheduleItemKey);

      // The staff can accept the dragged assignment if it was from the staff model
      // currently under test... or it was a of ScheduleItem... or the assignment it
      // was already present that it can move/replace.
      var acceptDrop = assignmentFromStaff || !assignedAlready;

      e.Effect = acceptDrop ? DragDropEffects.Move : DragDropEffects.None;
    }

    /// <summary>
    /// Only the first selected row is dragged, and only if it is an assignment.
    /// </summary>
    private void _assignmentsGrid_SelectionDrag(object sender, CancelEventArgs e)
    {
      var selected = _assignmentsGrid.Selected;
      if (selected == null || !(selected.Rows.Count > 0)) return;

      if (!(selected.Rows[0].ListObject is AssignmentModel)) return;

      _assignmentsGrid.DoDragDrop(selected.Rows[0], DragDropEffects.Move);
    }

    /// <summary>
    /// Returns null when the drag holds no data or no data of the requested type.
    /// </summary>
    [CanBeNull]
    internal static TDragDataType GetDragData<TDragDataType>([NotNull] DragEventArgs args) where TDragDataType : class
    {
      if (args.Data == null)
        return null;

      var data = args.Data.GetData(typeof(TDragDataType));

      return data as TDragDataType;
    }

    /// <summary>
    /// The target staff is the staff row under the point, or the owner of the assignment under it.
    /// A dragged assignment is reranked when it stays with the same staff and reassigned otherwise;
    /// the target assignment is null when the drop lands on a staff row. A dragged schedule item
    /// becomes a new assignment. Afterwards the target staff, the dragged assignment's staff as
    /// read after the move, and the schedule grids are reloaded.
    /// </summary>
    private void _assignmentsGrid_DragDrop(object sender, DragEventArgs e)
    {
      var draggedGridRow = GetDragData<UltraGridRow>(e);

      if (draggedGridRow == null)
      {
        return;
      }

      var rowUnder = GridEffects.GetGridRowFromScreenPoint(_assignmentsGrid, e.X, e.Y);

      if (rowUnder == null)
        return;

      var droppedAssignmentPosition = rowUnder.ListObject as AssignmentModel;
      var droppedStaffPosition = rowUnder.ListObject as StaffTileModel;

      if (droppedAssignmentPosition == null && droppedStaffPosition == null)
        return;

      var targetStaff = droppedStaffPosition ?? droppedAssignmentPosition.Staff;

      StaffTileModel droppedStaff = null;

      var droppedAssignment = draggedGridRow.ListObject as AssignmentModel;

      if (droppedAssignment != null)
      {
        // either a reranking on the same staff model or reassignment to another staff model
        if (targetStaff == droppedAssignment.Staff)
          RerankAssignmentForOneStaff(this, _assignmentsGrid, rowUnder, droppedAssignment, draggedGridRow);
        else
        {
          var assignment = rowUnder.ListObject as AssignmentModel;

          var targetStaffModel2 = assignment != null ? assignment.Staff : rowUnder.ListObject as StaffTileModel;

          if (targetStaffModel2 != null)
            ReassignAmongDiffererentStaff(this, droppedAssignment, assignment, targetStaffModel2);
        }

        droppedStaff = droppedAssignment.Staff;
      }
      else
      {
        var droppedScheduleItem = draggedGridRow.ListObject as ScheduleItemModelWithHours;

        // from schedule items grid
        if (droppedScheduleItem != null)
        {
          AcceptDroppedSchedulItem(this, rowUnder, targetStaff, droppedScheduleItem);
        }
      }

      BeginInvoke(new Action(() =>
      {
        LoadAssignments(targetStaff);
        
        if(droppedStaff != null)
          LoadAssignments(droppedStaff);

        RefreshScheduleItemGridData();
      }));
    }

    /// <summary>
    /// Updates both staff models in memory before saving the reassignment through
    /// ServiceManager.CurrentDataService rather than this view's DataService. A non-empty error
    /// string is shown to the user.
    /// </summary>
    internal static void ReassignAmongDiffererentStaff([NotNull] Control caller, AssignmentModel droppedAssignment, AssignmentModel targetAssignment, StaffTileModel targetStaffModel)
    {
      StaffTileModel.Reassign(droppedAssignment.Staff, targetStaffModel, droppedAssignment, targetAssignment);

      var error = new AssignmentsData(ServiceManager.CurrentDataService).Reassign(droppedAssignment, targetStaffModel);

      if (!string.IsNullOrEmpty(error))
        ShowError(caller, StringFormatter.Format(Strings.ManageStaff_AssignmentsView_AssignmentReassignError, Environment.NewLine, GlossaryTerms.Instance.Translate(GlossaryTerms.Instance.Translate(error))));
    }

    /// <summary>
    /// Double-clicking an assignment opens its schedule item form with a wait cursor. If the form
    /// returns a value, that staff's assignments and the schedule grids are reloaded.
    /// Double-clicking any other row toggles whether it is expanded.
    /// </summary>
    private void _assignmentsGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
    {
      var row = e.Row;

      if (row == null) return;

      var model = row.ListObject as AssignmentModel;

      if (model != null)
      {
        Cursor = Cursors.WaitCursor;

        if (SchedulingItemForm.OpenScheduleItem(
          FindForm(), new OpenScheduleItemArgs
                      {
                        ScheduleItemType = (ScheduleItemType)model.ScheduleItemTypeKey,
                        ScheduleItemKey = model.ScheduleItemKey
                      })
          .HasValue)
        {
          var relatedStaff = model.Staff;

          BeginInvoke(new Action(() =>
          {
            LoadAssignments(relatedStaff);

            RefreshScheduleItemGridData();
          }));
        }

        Cursor = Cursors.Default;

        return;
      }

      row.Expanded = !row.Expanded;
    }

    /// <summary>
    /// The assignments grid always pairs itself with the grid-mode group-by-week controller.
    /// </summary>
    private void _assignmentsGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
    {
      SelectedGrid = sender as UltraGrid;
      SelectedController = _groupByWeekGridViewController;
    }

    /// <summary>
    /// The new assignment starts with rank -1. It takes the target row's visible index as its rank
    /// when dropped on a ranked assignment; otherwise its rank is cleared. It is added to the
    /// target staff's collection before the save, so it appears there even if saving fails and the
    /// error is shown.
    /// </summary>
    internal static void AcceptDroppedSchedulItem([NotNull] Control caller, [CanBeNull] UltraGridRow targetGridRow, [NotNull] StaffTileModel targetStaff, [NotNull] ScheduleItemModelWithHours droppedScheduleItem)
    {
      // Create the new assignment...
      var droppedAssignment = new AssignmentModel(droppedScheduleItem.ScheduleItemKey, droppedScheduleItem.Description,
        targetStaff, -1);

      if (targetGridRow != null)
      {
        var tileAssignment = targetGridRow.ListObject as AssignmentModel;

        if (tileAssignment != null && tileAssignment.UserRank != null)
          droppedAssignment.ModifyRank(targetGridRow.VisibleIndex);
        else
          droppedAssignment.ClearRank();
      }
      else
      {
        droppedAssignment.ClearRank();
      }

      targetStaff.Assignments.Add(droppedAssignment);

      // Save it to the database...
      var error = new AssignmentsData(ServiceManager.CurrentDataService).Reassign(droppedAssignment, targetStaff);

      if (!string.IsNullOrEmpty(error))
        ShowError(caller, StringFormatter.Format(Strings.ManageStaff_AssignmentsView_ScheduleItemReassignError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduleItem)
          .Singular, Environment.NewLine, GlossaryTerms.Instance.Translate(error)));
    }

    /// <summary>
    /// Does nothing unless the drop target is an assignment. Saving goes through the staff model,
    /// and a failed save only shows an error.
    /// </summary>
    internal static void RerankAssignmentForOneStaff([NotNull] Control caller, UltraGridBase droppedGrid, UltraGridRow targetGridRow, AssignmentModel droppedAssignment, UltraGridRow droppedGridRow)
    {
      var targetAssignment = targetGridRow.ListObject as AssignmentModel;
      if (targetAssignment == null)
        return;

      if (targetAssignment.UserRank != null)
        droppedAssignment.ModifyRank(targetGridRow.VisibleIndex);
      else
        droppedAssignment.ClearRank();

      // Moves the row one position above the target's visible index, after the rank has been
      // changed; a drop on the first row moves it to the top.
      droppedGrid.Rows.Move(droppedGridRow, Math.Max(targetGridRow.VisibleIndex - 1, 0));

      if (!droppedAssignment.Staff.Save()) ShowError(caller, Strings.ManageStaff_AssignmentsView_ModifyRankError);
    }

    /// <summary>
    /// Returns, lazily, every cached staff model whose key differs from the given one.
    /// </summary>
    [NotNull]
    internal IEnumerable<StaffTileModel> GetStaffModels(int staffKey)
    {
      return TileViewModel.StaffModels.Where(staffModel => staffModel.StaffKey != staffKey);
    }

    /// <summary>
    /// Shows a modal error box owned by the control's form, with the translated product name as its
    /// title.
    /// </summary>
    internal static void ShowError([NotNull] Control owner, [NotNull] string translatedMessage)
    {
      MessageBox.Show(owner.FindForm(), translatedMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>
    /// Angle brackets are removed from the caption before it is wrapped in the font tag, so the
    /// caption text cannot add its own tags. For example, "A&lt;b&gt;" becomes "&lt;font
    /// size=\"+3\"&gt;Ab&lt;/font&gt;"; a null or empty caption becomes an empty string.
    /// </summary>
    internal static void SetPanelCaption([NotNull] UltraTile tile, [CanBeNull] string caption)
    {
      tile.Caption = string.IsNullOrEmpty(caption) ? string.Empty
       : "<font size=\"+3\">" + caption.Replace("<", string.Empty).Replace(">", string.Empty) + "</font>";
    }

    /// <summary>
    /// Passes the deselection to the options control, which owns the staff selection.
    /// </summary>
    internal void DeselectStaff(int staffKey)
    {
      _optionsControl.DeselectStaff(staffKey);
    }

    /// <summary>
    /// Passes the view type toggle to the options control.
    /// </summary>
    internal void ToggleAssignmentsStaffViewType()
    {
      _optionsControl.ToggleAssignmentsStaffViewType();
    }

    /// <summary>
    /// When disposing, it detaches the dock manager handlers attached in OnLoad and disposes the
    /// context menu manager before the components are disposed.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (disposing)
        {
          UnhookDockManagerEvents();
          _contextMenuManager.Dispose();
        }
        if (components != null)
        {
          base.Dispose(disposing);
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Centers the no-staff label using integer division. For example, a 676x753 panel with a
    /// 200x20 label puts it at (238, 366).
    /// </summary>
    private void _noStaffPanel_Resize(object sender, EventArgs e)
    {
      noStaffUltraLabel.Location = new Point((noStaffPanel.Width - noStaffUltraLabel.Width) / 2, (noStaffPanel.Height - noStaffUltraLabel.Height) / 2);
    }

    #region Component Designer generated code

    /// <summary>
    /// Builds the control tree. The dock manager hosts the urgent tab control in a left-docked
    /// pane. panel2 holds the options bar, the staff count warning, the no-staff panel and the
    /// three assignment views. This is also where the assignments grid's layout, row, drag, mouse
    /// and double-click handlers are attached.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      var dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new Guid("18654046-493b-49e6-82b7-af9f9737e37c"));
      var dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new Guid("4194348d-b046-49de-95cd-ac205cdd30bc"), new Guid("00000000-0000-0000-0000-000000000000"), -1, new Guid("18654046-493b-49e6-82b7-af9f9737e37c"), -1);
      var appearance1 = new Infragistics.Win.Appearance();
      _scheduleItemUrgentTabControl = new ScheduleItemUrgentTabControl();
      ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(components);
      _AssignmentsViewUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      _AssignmentsViewUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      _AssignmentsViewUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      _AssignmentsViewUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      _AssignmentsViewAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
      panel2 = new System.Windows.Forms.Panel();
      _groupByWeekGridModeGrid = new CommonAccessGrid();
      _assignmentsGrid = new CommonAccessGrid();
      _tilePanel = new UltraTilePanelWithCustomBinding();
      _staffCountWarningPanel = new System.Windows.Forms.Panel();
      _staffCountWarningLabel = new System.Windows.Forms.Label();
      _staffCountWarningPictureBox = new System.Windows.Forms.PictureBox();
      _optionsControl = new AssignmentsViewOptionsControl();
      noStaffPanel = new System.Windows.Forms.Panel();
      noStaffUltraLabel = new UltraLabel();
      windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
      dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
      _toolTipManager = new UltraToolTipManager(components);
      ((ISupportInitialize)ultraDockManager1).BeginInit();
      panel2.SuspendLayout();
      ((ISupportInitialize)_groupByWeekGridModeGrid).BeginInit();
      ((ISupportInitialize)_assignmentsGrid).BeginInit();
      ((ISupportInitialize)_tilePanel).BeginInit();
      _tilePanel.SuspendLayout();
      _staffCountWarningPanel.SuspendLayout();
      ((ISupportInitialize)_staffCountWarningPictureBox).BeginInit();
      noStaffPanel.SuspendLayout();
      windowDockingArea1.SuspendLayout();
      dockableWindow1.SuspendLayout();
      SuspendLayout();
      // 
      // _scheduleItemUrgentTabControl
      // 
      _scheduleItemUrgentTabControl.Location = new Point(0, 18);
      _scheduleItemUrgentTabControl.Name = "_scheduleItemUrgentTabControl";
      _scheduleItemUrgentTabControl.Size = new Size(410, 735);
      _scheduleItemUrgentTabControl.TabIndex = 0;
      // 
      // ultraDockManager1
      // 
      ultraDockManager1.AnimationEnabled = false;
      ultraDockManager1.AnimationSpeed = Infragistics.Win.UltraWinDock.AnimationSpeed.StandardSpeedPlus5;
      ultraDockManager1.BorderStyleSplitterBars = UIElementBorderStyle.None;
      dockableControlPane1.Control = _scheduleItemUrgentTabControl;
      dockableControlPane1.FlyoutSize = new Size(410, -1);
      dockableControlPane1.OriginalControlBounds = new Rectangle(28, 62, 179, 247);
      dockableControlPane1.Size = new Size(100, 100);
      dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] { dockableControlPane1 });
      dockAreaPane1.Size = new Size(410, 729);
      ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] { dockAreaPane1 });
      ultraDockManager1.HostControl = this;
      ultraDockManager1.ShowCloseButton = false;
      ultraDockManager1.ShowDisabledButtons = false;
      // 
      // _AssignmentsViewUnpinnedTabAreaLeft
      // 
      _AssignmentsViewUnpinnedTabAreaLeft.Dock = DockStyle.Left;
      _AssignmentsViewUnpinnedTabAreaLeft.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      _AssignmentsViewUnpinnedTabAreaLeft.Location = new Point(0, 0);
      _AssignmentsViewUnpinnedTabAreaLeft.Name = "_AssignmentsViewUnpinnedTabAreaLeft";
      _AssignmentsViewUnpinnedTabAreaLeft.Owner = ultraDockManager1;
      _AssignmentsViewUnpinnedTabAreaLeft.Size = new Size(0, 753);
      _AssignmentsViewUnpinnedTabAreaLeft.TabIndex = 3;
      // 
      // _AssignmentsViewUnpinnedTabAreaRight
      // 
      _AssignmentsViewUnpinnedTabAreaRight.Dock = DockStyle.Right;
      _AssignmentsViewUnpinnedTabAreaRight.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      _AssignmentsViewUnpinnedTabAreaRight.Location = new Point(1091, 0);
      _AssignmentsViewUnpinnedTabAreaRight.Name = "_AssignmentsViewUnpinnedTabAreaRight";
      _AssignmentsViewUnpinnedTabAreaRight.Owner = ultraDockManager1;
      _AssignmentsViewUnpinnedTabAreaRight.Size = new Size(0, 753);
      _AssignmentsViewUnpinnedTabAreaRight.TabIndex = 4;
      // 
      // _AssignmentsViewUnpinnedTabAreaTop
      // 
      _AssignmentsViewUnpinnedTabAreaTop.Dock = DockStyle.Top;
      _AssignmentsViewUnpinnedTabAreaTop.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      _AssignmentsViewUnpinnedTabAreaTop.Location = new Point(0, 0);
      _AssignmentsViewUnpinnedTabAreaTop.Name = "_AssignmentsViewUnpinnedTabAreaTop";
      _AssignmentsViewUnpinnedTabAreaTop.Owner = ultraDockManager1;
      _AssignmentsViewUnpinnedTabAreaTop.Size = new Size(1091, 0);
      _AssignmentsViewUnpinnedTabAreaTop.TabIndex = 5;
      // 
      // _AssignmentsViewUnpinnedTabAreaBottom
      // 
      _AssignmentsViewUnpinnedTabAreaBottom.Dock = DockStyle.Bottom;
      _AssignmentsViewUnpinnedTabAreaBottom.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      _AssignmentsViewUnpinnedTabAreaBottom.Location = new Point(0, 753);
      _AssignmentsViewUnpinnedTabAreaBottom.Name = "_AssignmentsViewUnpinnedTabAreaBottom";
      _AssignmentsViewUnpinnedTabAreaBottom.Owner = ultraDockManager1;
      _AssignmentsViewUnpinnedTabAreaBottom.Size = new Size(1091, 0);
      _AssignmentsViewUnpinnedTabAreaBottom.TabIndex = 6;
      // 
      // _AssignmentsViewAutoHideControl
      // 
      _AssignmentsViewAutoHideControl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      _AssignmentsViewAutoHideControl.Location = new Point(21, 0);
      _AssignmentsViewAutoHideControl.Name = "_AssignmentsViewAutoHideControl";
      _AssignmentsViewAutoHideControl.Owner = ultraDockManager1;
      _AssignmentsViewAutoHideControl.Size = new Size(294, 407);
      _AssignmentsViewAutoHideControl.TabIndex = 7;
      // 
      // panel2
      // 
      panel2.Controls.Add(_groupByWeekGridModeGrid);
      panel2.Controls.Add(_assignmentsGrid);
      panel2.Controls.Add(_tilePanel);
      panel2.Controls.Add(_staffCountWarningPanel);
      panel2.Controls.Add(_optionsControl);
      panel2.Controls.Add(noStaffPanel);
      panel2.Dock = DockStyle.Fill;
      panel2.Location = new Point(415, 0);
      panel2.Name = "panel2";
      panel2.Size = new Size(676, 753);
      panel2.TabIndex = 1;
      // 
      // _groupByWeekGridModeGrid
      // 
      _groupByWeekGridModeGrid.DisplayLayout.MaxColScrollRegions = 1;
      _groupByWeekGridModeGrid.DisplayLayout.MaxRowScrollRegions = 1;
      _groupByWeekGridModeGrid.Dock = DockStyle.Fill;
      _groupByWeekGridModeGrid.Location = new Point(0, 52);
      _groupByWeekGridModeGrid.Name = "_groupByWeekGridModeGrid";
      _groupByWeekGridModeGrid.Size = new Size(676, 701);
      _groupByWeekGridModeGrid.TabIndex = 1;
      _groupByWeekGridModeGrid.TabStop = false;
      _groupByWeekGridModeGrid.Visible = false;
      // 
      // _assignmentsGrid
      // 
      _assignmentsGrid.AllowDrop = true;
      _assignmentsGrid.DisplayLayout.BorderStyle = UIElementBorderStyle.Solid;
      _assignmentsGrid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
      _assignmentsGrid.DisplayLayout.GroupByBox.BorderStyle = UIElementBorderStyle.Solid;
      _assignmentsGrid.DisplayLayout.MaxColScrollRegions = 1;
      _assignmentsGrid.DisplayLayout.MaxRowScrollRegions = 1;
      _assignmentsGrid.DisplayLayout.Override.SelectTypeRow = SelectType.ExtendedAutoDrag;
      _assignmentsGrid.DisplayLayout.ScrollBounds = ScrollBounds.ScrollToFill;
      _assignmentsGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
      _assignmentsGrid.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
      _assignmentsGrid.Location = new Point(37, 253);
      _assignmentsGrid.Name = "_assignmentsGrid";
      _assignmentsGrid.Size = new Size(230, 86);
      _assignmentsGrid.TabIndex = 12;
      _assignmentsGrid.InitializeLayout += _assignmentsGrid_InitializeLayout;
      _assignmentsGrid.InitializeRow += _assignmentsGrid_InitializeRow;
      _assignmentsGrid.SelectionDrag += _assignmentsGrid_SelectionDrag;
      _assignmentsGrid.DoubleClickRow += _assignmentsGrid_DoubleClickRow;
      _assignmentsGrid.MouseEnterElement += _assignmentsGrid_MouseEnterElement;
      _assignmentsGrid.MouseLeaveElement += _assignmentsGrid_MouseLeaveElement;
      _assignmentsGrid.DragDrop += _assignmentsGrid_DragDrop;
      _assignmentsGrid.DragOver += _assignmentsGrid_DragOver;
      _assignmentsGrid.MouseDown += _assignmentsGrid_MouseDown;
      // 
      // _tilePanel
      // 
      _tilePanel.DataSource = null;
      _tilePanel.Dock = DockStyle.Fill;
      _tilePanel.Location = new Point(0, 52);
      _tilePanel.MaximumRows = 1;
      _tilePanel.MinimumTileSize = new Size(100, 100);
      _tilePanel.Name = "_tilePanel";
      _tilePanel.NormalModeDimensions = new Size(0, 0);
      _tilePanel.Size = new Size(676, 701);
      _tilePanel.TabIndex = 1;
      _tilePanel.View = null;
      // 
      // _staffCountWarningPanel
      // 
      _staffCountWarningPanel.BackColor = SystemColors.Info;
      _staffCountWarningPanel.Controls.Add(_staffCountWarningLabel);
      _staffCountWarningPanel.Controls.Add(_staffCountWarningPictureBox);
      _staffCountWarningPanel.Dock = DockStyle.Top;
      _staffCountWarningPanel.Location = new Point(0, 29);
      _staffCountWarningPanel.Name = "_staffCountWarningPanel";
      _staffCountWarningPanel.Size = new Size(676, 23);
      _staffCountWarningPanel.TabIndex = 3;
      // 
      // _staffCountWarningLabel
      // 
      _staffCountWarningLabel.Dock = DockStyle.Left;
      _staffCountWarningLabel.Location = new Point(20, 0);
      _staffCountWarningLabel.Name = "_staffCountWarningLabel";
      _staffCountWarningLabel.Size = new Size(400, 23);
      _staffCountWarningLabel.TabIndex = 1;
      _staffCountWarningLabel.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // _staffCountWarningPictureBox
      // 
      _staffCountWarningPictureBox.Dock = DockStyle.Left;
      _staffCountWarningPictureBox.Location = new Point(0, 0);
      _staffCountWarningPictureBox.Name = "_staffCountWarningPictureBox";
      _staffCountWarningPictureBox.Padding = new System.Windows.Forms.Padding(3, 3, 2, 0);
      _staffCountWarningPictureBox.Size = new Size(20, 23);
      _staffCountWarningPictureBox.TabIndex = 1;
      _staffCountWarningPictureBox.TabStop = false;
      // 
      // _optionsControl
      // 
      _optionsControl.AutoSize = true;
      _optionsControl.Dock = DockStyle.Top;
      _optionsControl.Location = new Point(0, 0);
      _optionsControl.Name = "_optionsControl";
      _optionsControl.Size = new Size(676, 29);
      _optionsControl.TabIndex = 0;
      // 
      // noStaffPanel
      // 
      noStaffPanel.BackColor = SystemColors.ControlDarkDark;
      noStaffPanel.Controls.Add(noStaffUltraLabel);
      noStaffPanel.Dock = DockStyle.Fill;
      noStaffPanel.Location = new Point(0, 0);
      noStaffPanel.Name = "noStaffPanel";
      noStaffPanel.Size = new Size(676, 753);
      noStaffPanel.TabIndex = 12;
      noStaffPanel.Resize += _noStaffPanel_Resize;
      // 
      // noStaffUltraLabel
      // 
      appearance1.ForeColor = Color.White;
      appearance1.TextHAlignAsString = "Left";
      appearance1.TextVAlignAsString = "Middle";
      noStaffUltraLabel.Appearance = appearance1;
      noStaffUltraLabel.AutoSize = true;
      noStaffUltraLabel.Location = new Point(44, 64);
      noStaffUltraLabel.Name = "noStaffUltraLabel";
      noStaffUltraLabel.Size = new Size(0, 0);
      noStaffUltraLabel.TabIndex = 1;
      // 
      // windowDockingArea1
      // 
      windowDockingArea1.Controls.Add(dockableWindow1);
      windowDockingArea1.Dock = DockStyle.Left;
      windowDockingArea1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      windowDockingArea1.Location = new Point(0, 0);
      windowDockingArea1.Name = "windowDockingArea1";
      windowDockingArea1.Owner = ultraDockManager1;
      windowDockingArea1.Size = new Size(415, 753);
      windowDockingArea1.TabIndex = 9;
      // 
      // dockableWindow1
      // 
      dockableWindow1.Controls.Add(_scheduleItemUrgentTabControl);
      dockableWindow1.Location = new Point(0, 0);
      dockableWindow1.Name = "dockableWindow1";
      dockableWindow1.Owner = ultraDockManager1;
      dockableWindow1.Size = new Size(410, 753);
      dockableWindow1.TabIndex = 10;
      // 
      // _toolTipManager
      // 
      _toolTipManager.AutoPopDelay = 0;
      _toolTipManager.ContainingControl = this;
      // 
      // AssignmentsView
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(_AssignmentsViewAutoHideControl);
      Controls.Add(panel2);
      Controls.Add(windowDockingArea1);
      Controls.Add(_AssignmentsViewUnpinnedTabAreaTop);
      Controls.Add(_AssignmentsViewUnpinnedTabAreaBottom);
      Controls.Add(_AssignmentsViewUnpinnedTabAreaRight);
      Controls.Add(_AssignmentsViewUnpinnedTabAreaLeft);
      Name = "AssignmentsView";
      Size = new Size(1091, 753);
      ((ISupportInitialize)ultraDockManager1).EndInit();
      panel2.ResumeLayout(false);
      panel2.PerformLayout();
      ((ISupportInitialize)_groupByWeekGridModeGrid).EndInit();
      ((ISupportInitialize)_assignmentsGrid).EndInit();
      ((ISupportInitialize)_tilePanel).EndInit();
      _tilePanel.ResumeLayout(false);
      _staffCountWarningPanel.ResumeLayout(false);
      ((ISupportInitialize)_staffCountWarningPictureBox).EndInit();
      noStaffPanel.ResumeLayout(false);
      noStaffPanel.PerformLayout();
      windowDockingArea1.ResumeLayout(false);
      dockableWindow1.ResumeLayout(false);
      ResumeLayout(false);
    }

    #endregion
  }
}
