/*
 * Shows live project data in a two-level Infragistics grid, with projects as the top band and
 * their tasks as the "FK_Task__Project" child band, and routes every add, edit, delete, extension
 * and generate-next action through setup forms and facades. Setup forms are bound either to a
 * freshly loaded ProjectSetupFacade or to the grid's own DataSet, depending on
 * IsProjectManagement. Their Save events come back through OnSave, which raises this grid's Save
 * event and then recomputes the two unbound columns from Schedule_Item data. Deletion is split in
 * two: OnBeforeRowsDeleted checks permissions, prompts the user and remembers where the deleted
 * rows were, and OnAfterRowsDeleted saves and then activates a nearby row. The context menu is
 * rebuilt on every popup from the Has*Permission flags and from the band of the first selected
 * row, so the host must set those flags before the menu is of any use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Models;
using TelveTro.Common.Services;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Microsoft.Practices.CompositeUI.Services;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects {
  /// <summary>
  /// This grid shows all project live data and allows the user to
  /// perform operations on projects. Task functionality is also provided.
  /// </summary>
  public class ManageProjectsGrid : CommonAccessGrid, ITranslator, IErrorProvider {
    /// <summary>
    /// Raised by OnSave, which fires when a setup form saves and right after rows are deleted. A
    /// handler that sets Cancel after a delete stops OnAfterRowsDeleted from moving the active row.
    /// </summary>
    public event CancelEventHandler Save;
    /// <summary>
    /// Forwarded unchanged from ProjectSetupForm.TaskSave, and TaskUndo from its TaskUndo event,
    /// with this grid as the sender.
    /// </summary>
    public event CancelEventHandler TaskSave;
    public event CancelEventHandler TaskUndo;
    /// <summary>
    /// Raised by Edit with the project keys gathered from the selection, before any form opens. A
    /// handler that sets Handled suppresses all of the built-in editing.
    /// </summary>
    public event EventHandler<GridEditEventArgs> Editing; 

    /// <summary>
    /// Binding path from the Project table through the task relation. It is used for the
    /// BindingContext lookup in AddTask and as the data member given to TaskSetupForm.BindData.
    /// </summary>
    public const string TaskDataMember = "Project.FK_Task__Project";
    /// <summary>
    /// Names of two unbound columns that ConfigureProjectBand and ConfigureTaskBand add to both
    /// bands. RefreshAssignedColumn fills them from the related Schedule_Item row.
    /// </summary>
    public const string InWorkQueueColumn = "Is_Work_Queue";
    public const string StaffQualificationColumn = "Staff_Qualification";
    public const string ClientSort = "client_sort";

    #region Private Members
    private System.ComponentModel.Container components;
    private ContextMenu _gridContextMenu;
    private bool _allowPrintRoutingSheet;
    private bool _allowPopupMenu;
    private bool _allowGridPrinting;
    /// <summary>
    /// When true, a right-click on empty space or on a group-by row clears the selection, as in a
    /// file explorer list.
    /// </summary>
    private bool _emulateExplorer = true;
    private bool _hideTasks;
    /// <summary>
    /// Chooses how setup forms get their data (a separate facade or the grid's DataSet). The value
    /// is also passed to Project.Generate.
    /// </summary>
    private bool _isProjectManagement = true;
    /// <summary>
    /// The deleted row's parent, band key and index are captured by OnBeforeRowsDeleted and
    /// consumed by OnAfterRowsDeleted to pick the next row to activate. An index of -1 means no
    /// position was recorded, for example because the delete was canceled.
    /// </summary>
    UltraGridRow _deletedRowParent;
    string _deletedRowBandKey;
    int _deletedRowIndex = -1;
    /// <summary>
    /// When not null, OnInitializeLayout creates a CommonGridSettings under this key after the
    /// layout has been configured.
    /// </summary>
    private string _settingsKey;
    private object _clientKey;
    /// <summary>
    /// Placeholder DataSet bound when SetDataBinding receives null. It is created lazily once,
    /// reused afterwards, and disposed by this grid's Dispose.
    /// </summary>
    private ProjectSetupFacade _emptyFacade;
    /// <summary>
    /// Engagement keys whose projects and tasks open read-only in the setup forms. Null means no
    /// engagement is locked.
    /// </summary>
    private HashSet<int> _lockedEngagements;
    /// <summary>
    /// Hidden editors created once in OnInitializeLayout and attached to columns as
    /// EditorComponent, so their data filters control how cell values are displayed.
    /// </summary>
    private UltraTextEditor _remainingHoursEditor;
    private UltraTextEditor _nextAvailableNumberTextEditor;
    private UltraTextEditor _extensionTextEditor;
    private string _lastError = string.Empty;

    private MenuItem _menuItemAddProject;
    private MenuItem _menuItemAddProjects;
    private MenuItem _menuItemAddExtensions;
    private MenuItem _menuItemEditProject;
    private MenuItem _menuItemDeleteProject;
    private MenuItem _menuItemAddTask;
    private MenuItem _menuItemEditTask;
    private MenuItem _menuItemDeleteTask;
    private MenuItem _menuItemGenerateNext;
    private MenuItem _menuItemPrintGrid;
    private PrintJournalMenuItem _menuItemPreviewRoutingSheet;
    #endregion

    #region Constructors
    /// <summary>
    /// Default constructor
    /// </summary>
    public ManageProjectsGrid() {
      // InitializeComponent must run first, because it creates _gridContextMenu, which
      // InitializeContextMenuItems then assigns as this control's ContextMenu.
      InitializeComponent();

      InitializeContextMenuItems();
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      // Managed resources are released only on an explicit dispose. The placeholder facade is
      // nulled so that a later rebind cannot reuse a disposed object.
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
        if (_emptyFacade != null) {
          _emptyFacade.Dispose();
          _emptyFacade = null;
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the context menu, hooks its Popup event so the items are rebuilt each time it opens,
    /// and limits the layout to five band levels and a single row and column scroll region.
    /// </summary>
    private void InitializeComponent() {
      _gridContextMenu = new ContextMenu();
      ((ISupportInitialize)this).BeginInit();
      _gridContextMenu.Popup += gridContextMenu_Popup;
      DisplayLayout.MaxBandDepth = 5;
      DisplayLayout.MaxColScrollRegions = 1;
      DisplayLayout.MaxRowScrollRegions = 1;
      ((ISupportInitialize)this).EndInit();
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(false)]  
    public bool HideTasks {
      // Read by OnInitializeLayout, which switches to a single-band view and skips task band setup
      // when this is true. It is also read by the popup menu and by PerformTranslation.
      get {
        return _hideTasks;
      }
      set {
        _hideTasks = value;
      }
    }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    public bool AllowPrintRoutingSheet {
      // The routing-sheet preview item becomes visible only when this is true and the first
      // selected row is in the Project band.
      get {
        return _allowPrintRoutingSheet;
      }
      set {
        _allowPrintRoutingSheet = value;
      }
    }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(false)]
    public bool AllowGridPrinting
    {
      get
      {
        // When true, the popup menu ends with a print item that runs PrintPreviewSafely.
        return _allowGridPrinting;
      }
      set
      {
        _allowGridPrinting = value;
      }
    }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [Browsable(false)]
    public string GridSettingsKey {
      get {
        // Only read at the end of OnInitializeLayout, so a change takes effect on the next layout
        // initialization.
        return _settingsKey;
      }
      set {
        _settingsKey = value;
      }
    }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(false)]
    [Browsable(false)]
    public bool AllowPopupMenu {
      get {
        // When false, the popup handler clears the menu and adds no items at all.
        return _allowPopupMenu;
      }
      set {
        _allowPopupMenu = value;
      }
    }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(false)]
    [Browsable(false)]
    public bool HasAddProjectPermission { get; set; }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(false)]
    [Browsable(false)]
    public bool HasEditProjectPermission { get; set; }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(false)]
    [Browsable(false)]
    public bool HasDeleteProjectPermission { get; set; }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(false)]
    [Browsable(false)]
    public bool HasAddTaskPermission { get; set; }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(false)]
    [Browsable(false)]
    public bool HasEditTaskPermission { get; set; }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(false)]
    [Browsable(false)]
    public bool HasDeleteTaskPermission { get; set; }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(false)]
    [Browsable(false)]
    public bool HasViewPermission { get; set; }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [Browsable(false)]
    [DefaultValue(true)]
    public bool EmulateExplorer {
      get {
        // Read by OnMouseDown to decide whether a right-click on empty space or on a group-by row
        // clears the selection.
        return _emulateExplorer;
      }
      set {
        _emulateExplorer = value;
      }
    }

    /// <summary>
    /// Property Getter/Setter
    /// </summary>
    [DefaultValue(null)]
    [Browsable(false)]
    public object ClientKey {
      get {
        // Handed to each ProjectSetupForm opened from this grid, both for new and for existing
        // projects.
        return _clientKey;
      }
      set {
        _clientKey = value;
      }
    }

    /// <summary>
    /// For showing project specific information in the control. Project specific data is in a separate DataSet from the
    /// rest of setup data. 
    /// </summary>
    [DefaultValue(true)]
    public bool IsProjectManagement {
      get { 
        // True makes GetProjectSetupForm and GetTaskSetupForm load a separate ProjectSetupFacade.
        // False binds the forms directly to the grid's DataSource, which then has to be a DataSet.
        return _isProjectManagement; 
      }
      set {
        _isProjectManagement = value; 
      }
    }
    #endregion Public Properties

    #region Protected Methods
    /// <summary>
    /// Override OnKeyDown
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e) {
      // Unmodified arrow and page keys are turned into row-level navigation actions and marked
      // handled, so the active row moves instead of the active cell. e.Shift and e.Control are
      // always false inside this branch. The base handler still runs afterwards, with Handled
      // already set.
      if (!e.Alt && !e.Control && !e.Shift) {
        switch (e.KeyCode) {
          case Keys.Up:
            PerformAction(UltraGridAction.AboveRow, e.Shift, e.Control);
            e.Handled = true;
            break;
          case Keys.Down:
            PerformAction(UltraGridAction.BelowRow, e.Shift, e.Control);
            e.Handled = true;
            break;
          case Keys.PageUp:
            PerformAction(UltraGridAction.PageUpRow, e.Shift, e.Control);
            e.Handled = true;
            break;
          case Keys.PageDown:
            PerformAction(UltraGridAction.PageDownRow, e.Shift, e.Control);
            e.Handled = true;
            break;
        }
      }
      else if (e.Control && e.KeyCode == Keys.A) {
        // Selects all the rows - ctrl key + A
        try {
          //When SelectType is set to none, can't do a Rows.AddRange(Rows.All).
          if (DisplayLayout.Bands[0].Override.SelectTypeRow != SelectType.None) {
            // The previous selection is cleared first, so Ctrl+A replaces it instead of adding to
            // it.
            Selected.Rows.Clear();
            Selected.Rows.AddRange(Rows.All);
          }
        }
        catch (InvalidOperationException ex) {
          // A failed select-all is only logged as a warning, and the key still goes on to the base
          // handler.
          Logger.Warning(ex.Message);
        }
        catch (NullReferenceException ex) {
          Logger.Warning(ex.Message);
        }
      }
      base.OnKeyDown(e);
    }

    /// <summary>
    /// Override of OnBeforeRowsDeleted
    /// </summary>
    protected override void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e) {
      // The remembered position is reset before anything can cancel, so any early return leaves
      // the index at -1 and OnAfterRowsDeleted skips repositioning.
      _deletedRowIndex = -1;
      _deletedRowParent = null;
      _deletedRowBandKey = null;

      // The base call comes first, so a handler on the grid's own event can cancel before any
      // permission check or prompt.
      base.OnBeforeRowsDeleted(e);

      if (e.Cancel) {
        return;
      }

      // Rows are split by band key: anything not in the "Project" band is treated as a task. Each
      // row is wrapped in a view model over its DataRow for the office security checks.
      ModelList<ProjectViewModel> projects = new ModelList<ProjectViewModel>();
      ModelList<TaskViewModel> tasks = new ModelList<TaskViewModel>();
      IDataService dataService = ServiceManager.CurrentDataService;
      foreach (UltraGridRow current in e.Rows) {
        DataRow currentRow = ((DataRowView)current.ListObject).Row;
        if (current.Band.Key == "Project") {
          projects.Add(new ProjectViewModel(dataService) { DataSourceRow = currentRow });
        }
        else {
          tasks.Add(new TaskViewModel { DataSourceRow = currentRow });
        }
      }

      var projectsTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
      var tasksTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task);
      var officesTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office);

      if (projects.Count > 0) {
        // Either a missing permission flag or a null result from the multiple-office check cancels
        // the whole delete, so a mixed selection is all-or-nothing. Tasks are checked the same
        // way, with their own message strings and privileges.
        if (!HasDeleteProjectPermission || ManageProjectPresenter.CheckEditDeleteMultipleOfficeSecurity(this, dataService, projects,
          StringFormatter.Format(SetupStrings.ManageProjectPresenter_InsufficientDeletePrivilegesForAllProjects, projectsTerm.Plural, officesTerm.Plural),
          StringFormatter.Format(SetupStrings.ManageProjectPresenter_InsufficientDeletePrivilegesForSomeProjects, projectsTerm.Plural, officesTerm.Plural),
          Privileges.CSP_Data_SchItem_Project_Delete_MOSS, Privileges.CSP_Data_SchItem_Project_Delete_MOSO, null) == null) {
          e.Cancel = true;
          return;
        }
      }

      if (tasks.Count > 0) {
        if (!HasDeleteTaskPermission || ManageProjectPresenter.CheckEditDeleteMultipleOfficeSecurity(this, dataService, tasks,
          StringFormatter.Format(SetupStrings.ManageTasksPresenter_InsufficientDeletePrivilegesForAllTasks, tasksTerm.Plural, officesTerm.Plural),
          StringFormatter.Format(SetupStrings.ManageTasksPresenter_InsufficientDeletePrivilegesForSomeTasks, tasksTerm.Plural, officesTerm.Plural),
          Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSO, null) == null) {
          e.Cancel = true;
          return;
        }
      }

      // The grid's built-in confirmation is replaced by PromptForDelete. Its return value is used
      // directly as Cancel, so true aborts the delete.
      if (e.DisplayPromptMsg) {
        e.DisplayPromptMsg = false;
        e.Cancel = PromptForDelete();
        if (e.Cancel) {
          return;
        }
      }

      // Do not allow a user to remove the last instance in a recurring project schedule series
      var lastRecurringItems = ProjectOnTheFlyControl.FindRecurringSeriesWhoseItemsAreLast(projects);
      if (lastRecurringItems.Any()) {
        var result = ProjectOnTheFlyControl.ShowTurnoffProjectRecurrenceOnDeleteItemPrompt(FindForm());
        if (result == DialogResult.Cancel) {
          e.Cancel = true;
          return;
        }
        else if (result == DialogResult.Yes) {
          ProjectOnTheFlyControl.UpdateSeriesToNotRecur(null, lastRecurringItems);
        }
      }

      // Only the first deleted row's position is kept. For example, deleting the task at index 2
      // under project P stores 2, P and "FK_Task__Project", and after the delete the task that
      // moved into index 2 becomes active.
      _deletedRowIndex = e.Rows[0].Index;
      if (e.Rows[0].HasParent()) {
        _deletedRowParent = e.Rows[0].ParentRow;
        _deletedRowBandKey = e.Rows[0].Band.Key;
      }
    }

    /// <summary>
    /// Override of OnAfterRowsDeleted
    /// </summary>
    protected override void OnAfterRowsDeleted() {
      // The deleted rows are only removed from the grid at this point. Saving is what actually
      // persists the delete, and the comment above gives the reason for saving first.
      base.OnAfterRowsDeleted();

      //to remove any related children row, need to save the data first.
      //cancelling the save, shouldn't change the activate rows.
      var args = new CancelEventArgs();
      OnSave(this, args);
      if (args.Cancel) {
        return;
      }

      RowsCollection rows;
      // Three cases follow. If the parent still has rows in that child band, they are the
      // candidates. If the parent has none left, the parent itself is activated. Top-level deletes
      // use the root rows.
      if (_deletedRowParent != null && _deletedRowBandKey != null && _deletedRowParent.HasChild(true)) {
        rows = _deletedRowParent.ChildBands[_deletedRowBandKey].Rows;
      }
      else {
        if (_deletedRowParent != null) {
          _deletedRowParent.Activate();
          return;
        }
        rows = Rows;
      }

      // Repositioning is skipped when nothing was recorded, when the layout uses column groups, or
      // when no rows are left.
      if (_deletedRowIndex == -1 || HasColumnGroups() || rows.Count == 0) {
        return;
      }

      // The index is clamped to the last row. Deleting index 4 of five rows leaves four rows, so
      // index 3, the previous row, is activated. Deleting index 1 of five activates the former
      // index 2, which now sits at index 1.
      if (_deletedRowIndex >= rows.Count) {
        _deletedRowIndex = rows.Count - 1;
      }

      UltraGridRow rowToActivate = rows[_deletedRowIndex];
      if (rowToActivate != null) {
        ActivateRow(rowToActivate);
      }
    }

    /// <summary>
    /// When the grid is double clicked, call the edit method
    /// </summary>
    /// <param name="e" type="System.EventArgs">
    ///     <para>UltraGrid DoubleClick</para>
    /// </param>
    protected override void OnDoubleClick(EventArgs e) {
      base.OnDoubleClick(e);

      // Requires view permission. The element under the cursor is hit-tested, and expansion
      // indicators and column headers are ignored. Edit runs only when the clicked data row is
      // already selected, and Edit then acts on the whole selection, not just the clicked row.
      if (HasViewPermission) {
        UltraGridUIElement uiMain = MainUIElement;
        UIElement dblClickItem = uiMain.ElementFromPoint(PointToClient(Cursor.Position));
        if (dblClickItem != null) {
          // Mouse clicked on an element that has a UIElement as a parent.
          // Get the UIElement's control.
          UltraGridRow row = null;

          // If we're double-clicking an expand/collapse element or a column 
          // header, bail out here.
          if (((dblClickItem is ExpansionIndicatorUIElement) == false) &&
            ((dblClickItem is HeaderUIElement) == false)) {
            row = (UltraGridRow)dblClickItem.GetContext(typeof(UltraGridRow));
          }

          if ((row != null) && (row.Selected)) {
            if (!row.IsGroupByRow) {
              Edit();
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs when a data source is bound. Saved grid settings are detached while the bands are
    /// configured and reattached after base processing. The band named
    /// "FK_Project_Extension__Project" is hidden and removed from the column chooser.
    /// </summary>
    protected override void OnInitializeLayout(InitializeLayoutEventArgs e) {

      GridSettings = null;

      // Make sure the Iteration grid is hidden.
      UltraGridBand iterationBand = e.Layout.Bands["FK_Project_Extension__Project"];
      iterationBand.Hidden = true;
      iterationBand.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;

      e.Layout.Override.ExpansionIndicator = ShowExpansionIndicator.CheckOnExpand;

      // The three editors have to exist before ConfigureProjectBand and ConfigureTaskBand run,
      // because their column lambdas assign them as EditorComponent. They are created once and
      // survive later rebinds.
      if (_remainingHoursEditor == null) {
        _remainingHoursEditor = new UltraTextEditor { DataFilter = new RemainingHoursDataFilter(), Visible = false, TabStop = false };
        Controls.Add(_remainingHoursEditor);
      }

      if (this._nextAvailableNumberTextEditor == null) {
        this._nextAvailableNumberTextEditor = new UltraTextEditor { DataFilter = new NextAvailableDataFilter(), Visible = false, TabStop = false };
        Controls.Add(this._nextAvailableNumberTextEditor);
      }

      if (_extensionTextEditor == null) {
        _extensionTextEditor = new UltraTextEditor { DataFilter = new HideZeroDataFilter(), Visible = false, TabStop = false };
        Controls.Add(_extensionTextEditor);
      }

      GridEffects.ApplyColumnChooserEffect(e.Layout);

      // The project band is always configured. The task band is configured only when tasks are
      // shown, and ConfigureTaskBand throws if that band is missing from the data.
      ConfigureProjectBand();
      if (_hideTasks) {
        e.Layout.ViewStyle = ViewStyle.SingleBand;
      }
      else {
        ConfigureTaskBand();
      }

      base.OnInitializeLayout(e);

      // GridSettings is recreated only after all column setup, and only when a settings key was
      // given. Otherwise it stays null.
      if (_settingsKey != null) {
        GridSettings = new CommonGridSettings(_settingsKey);
      }
    }

    protected override void OnInitializeRow(InitializeRowEventArgs e) {
      base.OnInitializeRow(e);

      // Group-by rows, non-data rows and rows that are no longer valid are skipped, because only
      // real data rows have the unbound cells to fill.
      if (!e.Row.IsGroupByRow && e.Row.IsDataRow && e.Row.IsStillValid) {
        RefreshAssignedColumn(e.Row);
      }
    }

    /// <summary>
    /// Refreshes both the selected rows and the active row. Union removes duplicates, so an active
    /// row that is also selected is refreshed only once.
    /// </summary>
    private void RefreshSelectedRowsAssignedColumn() {
      // This only updates row loaded into the grid.  It's possible that tasks did not
      // get their row loaded.
      var selectedRows = Selected.Rows.Cast<UltraGridRow>();
      var currentRow = ActiveRow != null ? new[] { ActiveRow }.AsEnumerable() : Enumerable.Empty<UltraGridRow>();
      var rows = selectedRows.Union(currentRow);
      foreach (var row in rows) {
        RefreshAssignedColumn(row);
      }
    }

    /// <summary>
    /// Looks up the Schedule_Item row through its primary key, using the row's schedule item key,
    /// and writes two cells. In Work Queue is true only when the staff assignment method is
    /// WorkQueue, and the qualification cell gets the filter description. Task rows read the same
    /// ProjectEntity.ScheduleItemKey column name, and rows from other bands are left unchanged.
    /// </summary>
    private static void RefreshAssignedColumn(UltraGridRow row) {
      var data = row.ListObject as DataRowView;
      if (data != null) {
        if (row.Band.Key == "Project" || row.Band.Key == "FK_Task__Project") {
          var scheduleItemRow = data.Row.Table.DataSet.Tables["Schedule_Item"].Rows.Find(data[ProjectEntity.ScheduleItemKey]);
          if (scheduleItemRow != null) {
            row.Cells[InWorkQueueColumn].Value = scheduleItemRow.Field<StaffAssignmentMethod>(ScheduleItemEntity.StaffAssignmentMethodKey) == StaffAssignmentMethod.WorkQueue;
            row.Cells[StaffQualificationColumn].Value = scheduleItemRow.Field<string>(ScheduleItemEntity.StaffQualificationsFilterDescription);
          }
        }
      }
    }

    #endregion Protected Methods

    /// <summary>
    /// Used to have the grid refresh the enabled/disabled state of the Preview and Print Journals menu item.
    /// This is important for changes like switching clients - EN-1911
    /// </summary>
    internal void RefreshMenu() {
      // Reloads the routing-sheet menu item so its enabled state matches the current data, for
      // example after the client changes.
      _menuItemPreviewRoutingSheet.Load();
    }

    /// <summary>
    /// The collection is copied into a HashSet for fast Contains lookups in
    /// OpenSetupFormForActiveRow. Null removes all locks.
    /// </summary>
    public void SetLockedEngagements(ICollection<int> collection) {
      if (collection != null) {
        _lockedEngagements = new HashSet<int>(collection);
      }
      else {
        _lockedEngagements = null;
      }
    }

    #region Public Methods
    /// <summary>
    /// Bind the data to the grid.
    /// </summary>
    /// <param name="dataSet">The data set to bind</param>
    public void SetDataBinding(DataSet dataSet) {
      // CPS-1629: Found use case:
      // In the backgroundworker, the call to delete a project was found to be missing the required privileges,  
      // A messagebox is shown to the user informing them they don't have adequate permissions.
      // Simutaneously, the grid binding was being reset at the same time due to an activation action.
      // The answer to which should have won out was:  The deletion process...
      if (InvokeRequired) {
        // When called from a worker thread, the binding is marshalled to the UI thread with a
        // blocking Invoke, so the caller waits until the rebind has finished.
        Invoke(new Action<DataSet>(DoSetDataBinding), dataSet);
        return;
      }
      DoSetDataBinding(dataSet);
    }

    /// <summary>
    /// A disposed grid is skipped silently. A null DataSet is replaced by the lazily created
    /// placeholder facade. The Project schema is filled in if missing, so the "Project" band always
    /// exists for OnInitializeLayout.
    /// </summary>
    private void DoSetDataBinding(DataSet dataSet) {
      // Can be disposed while on UI thread which is fine since it's not dirty data
      if (IsDisposed) {
        return;
      }

      if (dataSet == null) {
        if (_emptyFacade == null) {
          _emptyFacade = new ProjectSetupFacade();
          _emptyFacade.Initialize();
        }
        dataSet = _emptyFacade;
      }
      if (!dataSet.Tables.Contains("Project")) {
        ProjectEntity.Instance.FillSchema(dataSet, false);
      }

      // Rebinding happens only when the object actually changes. List data is refreshed only for
      // real data, never for the placeholder. The two-argument call is the grid's own
      // SetDataBinding overload, not this method.
      if (DataSource != dataSet) {

        if (dataSet != _emptyFacade) {

          // New behavior requires this line to be moved here rather than inside of ManageProjectsView.DataSourceChange()
          // This allows antoher place calling this method to pass data without worrying about projectsScreen null references
          ProjectSetupScreen.RefreshListData(dataSet);
        }
        SetDataBinding(dataSet, "Project");
      }
    }

    /// <summary>
    /// Handle a particular project generation error
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="dataSet"></param>
    public static void CheckProjectGenerationErrors(IWin32Window owner, DataSet dataSet) {
      // Reads an error string stored in the Project table's ExtendedProperties under
      // "GenerationError", shows it translated in a warning box, then removes the key so it is
      // shown once. A non-string value is removed without a message, and a missing Project table
      // does nothing.
      if (dataSet == null) {
        throw new ArgumentNullException("dataSet");
      }
      DataTable projectTable = dataSet.Tables["Project"];
      if (projectTable != null) {
        if (projectTable.ExtendedProperties.Contains("GenerationError")) {
          var error = projectTable.ExtendedProperties["GenerationError"] as string;
          if (error != null) {
            MessageBox.Show(owner, GlossaryTerms.Instance.Translate(error), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          }
          projectTable.ExtendedProperties.Remove("GenerationError");
        }
      }
    }

    /// <summary>
    /// Adds a task when a task row is active, otherwise adds a project.
    /// </summary>
    public void Add() {
      // The active row's band decides what is added. A task row adds a sibling task; any other
      // row, or no row, adds a project.
      if (ActiveRow != null && ActiveRow.Band.Key == "FK_Task__Project") {
        AddTask();
        return;
      }
      AddProject();
    }

    /// <summary>
    /// Adds a new project using the project setup form.
    /// </summary>
    public void AddProject() {
      // Requires both the host-set flag and the add privilege, and returns silently if either is
      // missing. The previous active row is restored when the dialog is canceled. If AddNewProject
      // returns null, no dialog is shown.
      if (!HasAddProjectPermission || !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Add)) {
        return;
      }
      UltraGridRow previousActiveRow = ActiveRow;
      ProjectSetupForm projectSetupForm = GetProjectSetupForm(null);
      try {
        projectSetupForm.ClientKey = _clientKey;
        object newProject = projectSetupForm.AddNewProject();
        if (newProject != null) {
          DialogResult result = projectSetupForm.ShowDialog(this);
          if (result == DialogResult.Cancel && previousActiveRow != null) {
            previousActiveRow.Activate();
          }
        }
      }
      finally {
        if (projectSetupForm != null) {
          // Disposing the form also raises its Disposed event, which unhooks the Save, TaskSave
          // and TaskUndo handlers attached in GetProjectSetupForm.
          projectSetupForm.Dispose();
        }
      }
    }

    /// <summary>
    /// Adds projects to multiple clients and refreshes the hosting screen.
    /// </summary>
    public void AddProjects() {
      // The multi-client form is shown modally. Afterwards, whatever the dialog result, the parent
      // chain is walked to the nearest ApplicationScreenBase and its data is refreshed. Nothing is
      // refreshed if no such ancestor exists.
      EditMultipleClientsForm editMultipleClientsForm = new EditMultipleClientsForm();
      editMultipleClientsForm.CurrentAction = EditMultipleClientsScreen.Actions.AddProjects;
      editMultipleClientsForm.ShowDialog(this);
      for (Control parent = Parent; parent != null; parent = parent.Parent) {
        ApplicationScreenBase screen = parent as ApplicationScreenBase;
        if (screen != null) {
          screen.RefreshData();
          return;
        }
      }
    }

    /// <summary>
    /// Adds an available extension to the selected projects.
    /// </summary>
    public void AddExtensions() {
      // Keys are read through the band-0 project key column, so the selection is expected to
      // contain project rows. The extension item is only offered in the project context menu. Each
      // project, with its tasks, is loaded into its own facade and merged into one DataSet before
      // extensions are loaded for all keys.
      if (Selected.Rows.Count > 0) {
        UltraGridColumn projectKeyColumn = DisplayLayout.Bands[0].Columns[ProjectEntity.ProjectKey];
        int[] projectKeys = new int[Selected.Rows.Count];
        int index = 0;
        foreach (UltraGridRow row in Selected.Rows) {
          projectKeys[index++] = (int)row.Cells[projectKeyColumn].Value;
        }
        ProjectSetupFacade projectData = new ProjectSetupFacade();
        projectData.Initialize();
        foreach (int projectKey in projectKeys) {
          ProjectSetupFacade singleProjectData = new ProjectSetupFacade();
          singleProjectData.Initialize();
          singleProjectData.Load(projectKey);
          singleProjectData.LoadTasksForProject(projectKey);
          projectData.Merge(singleProjectData);
        }
        projectData.LoadExtensionsForProjects(projectKeys);
        CreateExtensions(projectKeys, projectData);
      }
    }

    /// <summary>
    /// Adds a new task to the project of the active row.
    /// </summary>
    public void AddTask() {
      // Requires the flag and the task-add privilege. The form shares this grid's BindingContext,
      // so after AddNewTask the Current item of taskBindingManager is treated as the new task's
      // row view. If AddNewTask returns null, the previous row is reactivated.
      if (!HasAddTaskPermission || !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Add)) {
        return;
      }
      if (ActiveRow != null) {
        using (TaskSetupForm taskSetupForm = GetTaskSetupForm()) {
          UltraGridRow activeRow = ActiveRow;
          BindingManagerBase taskBindingManager = BindingContext[DataSource, TaskDataMember];
          if (taskSetupForm.AddNewTask() == null) {
            activeRow.Activate();
            return;
          }
          if (taskBindingManager.Position >= 0) {
            DataRowView taskView = (DataRowView)taskBindingManager.Current;
            object projectKey;
            // The owning project key comes from the project key cell of a project row, or from the
            // task's project key cell when a task row is active. It is written into the new task
            // before the dialog opens.
            if (activeRow.Band.Key == "Project") {
              projectKey = activeRow.Cells[ProjectEntity.ProjectKey].Value;
            }
            else {
              projectKey = activeRow.Cells[TaskEntity.ProjectKey].Value;
            }
            taskView[TaskEntity.ProjectKey] = projectKey;
            if (taskSetupForm.ShowDialog(this) == DialogResult.Cancel) {
              activeRow.Activate();
              return;
            }
            // Only a saved task with an integer key is selected, and its ancestors are expanded so
            // the row is visible. Any other key value leaves the selection empty.
            object taskKey = taskView[TaskEntity.TaskKey];
            if (taskKey is int) {
              Selected.Rows.Clear();
              SelectTaskRow((int)taskKey);
              if (Selected.Rows.Count > 0) {
                Selected.Rows[0].ExpandAncestors();
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Edits the selected projects or tasks.
    /// </summary>
    public void Edit() {
      // HashSets remove duplicates. Two selected tasks of the same project give one project key
      // and two task keys. Band index 0 means project; any deeper band is read with task column
      // names.
      HashSet<int> projectKeys = new HashSet<int>();
      HashSet<int> taskKeys = new HashSet<int>();
      if (Selected.Rows.Count > 0) {
        foreach (UltraGridRow row in Selected.Rows) {
          if (row.Band.Index == 0) {
            projectKeys.Add((int)row.Cells[ProjectEntity.ProjectKey].Value);
          }
          else {
            projectKeys.Add((int)row.Cells[TaskEntity.ProjectKey].Value);
            taskKeys.Add((int)row.Cells[TaskEntity.TaskKey].Value);
          }
        }
      }
      else if (ActiveRow != null) {
        if (ActiveRow.Band.Index == 0) {
          projectKeys.Add((int)ActiveRow.Cells[ProjectEntity.ProjectKey].Value);
        }
        else {
          projectKeys.Add((int)ActiveRow.Cells[TaskEntity.ProjectKey].Value);
          taskKeys.Add((int)ActiveRow.Cells[TaskEntity.TaskKey].Value);
        }
      }
      else {
        return;
      }

      // Editing receives only project keys, even when tasks are selected.
      GridEditEventArgs editArgs = new GridEditEventArgs(projectKeys.ToArray());
      OnEditing(editArgs);
      if (editArgs.Handled) {
        return;
      }

      // A user without edit-project permission is refused any multi-row edit, including edits of
      // tasks only. Single rows still open read-only forms.
      if (!HasEditProjectPermission && Selected.Rows.Count > 1) {
        MessageBox.Show(this, SetupStrings.ManageProjectsGrid_EditMultipleWhenNoEditPrivilegesErrorMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
        return;
      }

      // If any task is selected, only the tasks go to the multi-task editor. Each task is copied
      // in with a filter such as TaskKey = 42, its deletions are removed from the grid data, and
      // the edited data is merged back. Otherwise the projects go through
      // EditMultipleProjectsPresenter2 in the same copy, edit and merge-back pattern.
      if (Selected.Rows.Count > 1) {
        DataSet gridData = (DataSet)DataSource;
        if (taskKeys.Count > 0) {
          TaskSetupFacade taskData = new TaskSetupFacade();
          taskData.Initialize();
          foreach (int taskKey in taskKeys) {
            string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaskEntity.TaskKey, taskKey);
            TaskSetupFacade.MergeTaskItems(gridData, filter, taskData);
          }
          EditMultipleTaskPresenter.ShowEditMultipleForm(this, taskData, gridData);
          foreach (DataRow taskRow in taskData.Tables["Task"].Rows) {
            ProjectSetupScreen.RemoveDeleteTaskData(taskRow, gridData, taskRow.Table.DataSet);
          }
          gridData.Merge(taskData);
        }
        else {
          using (EditMultipleProjectsForm editMultipleProjectsForm = new EditMultipleProjectsForm()) {
            ProjectSetupFacade projectData = new ProjectSetupFacade();
            projectData.Initialize();
            ProjectSetupScreen.MergeProjectData(ServiceManager.CurrentDataService, projectKeys, gridData, projectData);
            EditMultipleProjectsPresenter2 presenter = new EditMultipleProjectsPresenter2(projectKeys, projectData);
            presenter.EditMultipleProjectsForm = editMultipleProjectsForm;
            editMultipleProjectsForm.ShowDialog(this);
            foreach (int projectKey in projectKeys) {
              ProjectSetupScreen.RemoveDeletedProjectData(gridData, projectData, projectKey);
            }
            gridData.Merge(projectData);
          }
        }
        // Merged edits do not pass through OnInitializeRow, so the unbound cells of the selected
        // rows are recomputed here.
        RefreshSelectedRowsAssignedColumn();
        return;
      }

      // With at most one selected row, the form for the active row opens.
      if (ActiveRow != null) {
        OpenSetupFormForActiveRow();
      }
    }

    /// <summary>
    /// Deletes the active or selected rows.
    /// </summary>
    public void Delete() {
      // Triggers the grid's delete action, which runs the checks, prompts and repositioning in
      // OnBeforeRowsDeleted and OnAfterRowsDeleted.
      if (ActiveRow != null || Selected.Rows.Count > 0) {
        PerformAction(UltraGridAction.DeleteRows);
      }
    }

    /// <summary>
    /// Activates and selects the given row only.
    /// </summary>
    /// <param name="row">The row to activate</param>
    public void ActivateRow(UltraGridRow row) {
      // The selection is cleared first, so the row ends up as the only selected row. Null also
      // clears the active row.
      Selected.Rows.Clear();
      if (row == null) {
        ActiveRow = null;
        return;
      }
      row.Activate();
      row.Selected = true;
    }

    /// <summary>
    /// Activates the first row that is not filtered out.
    /// </summary>
    public void ActivateFirstRow() {
      // When every root row is filtered out, FirstOrDefault yields null and ActivateRow clears
      // both the active row and the selection.
      if (Rows != null && Rows.Count > 0) {
        ActivateRow(Rows.Cast<UltraGridRow>().FirstOrDefault(row => !row.IsFilteredOut));
      }
    }

    /// <summary>
    /// Generates the next project for the selected projects.
    /// </summary>
    public void GenerateProject() {
      // The wait cursor and BeginUpdate are undone in finally, which also shows any collected
      // error after the return statements inside the try block.
      Cursor previousCursor = Cursor;
      Cursor = Cursors.WaitCursor;
      BeginUpdate();
      bool hasError = false;
      StringBuilder errors = new StringBuilder();
      string errorMessage = string.Empty;
      try {
        int generatedProjectKey;
        // With several rows selected, each non-group-by row generates from its project; a task row
        // uses its parent project row. errorMessage is overwritten by every call, so it only
        // reflects the current row. Failures are collected one line each, with the project number.
        if (Selected.Rows.Count > 1) {
          ArrayList generatedProjectKeys = new ArrayList();
          foreach (UltraGridRow row in Selected.Rows) {
            if (!row.IsGroupByRow) {
              DataRowView projectView;
              if (row.Band.Key == "FK_Task__Project") {
                projectView = (DataRowView)row.ParentRow.ListObject;
              }
              else {
                projectView = (DataRowView)row.ListObject;
              }
              generatedProjectKey = GenerateProject(projectView, ref errorMessage);
              if (!string.IsNullOrEmpty(errorMessage)) {
                hasError = true;
                errors.AppendLine(string.Format(Formatter.CurrentCulture, SetupStrings.ManageProjectsGrid_GenerateProjectsError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular, projectView[ProjectEntity.ProjectNumber], errorMessage));
              }
              else if (generatedProjectKey >= 0) {
                generatedProjectKeys.Add(generatedProjectKey);
              }
            }
          }
          // Newly generated projects become the selection without activating each one, and the
          // last of them is then activated. Projects whose next row could not be identified (key
          // -1) are left out.
          if (generatedProjectKeys.Count > 0) {
            Selected.Rows.Clear();
            foreach (int projectKey in generatedProjectKeys) {
              SelectProjectRow(projectKey, false);
            }
            Selected.Rows[Selected.Rows.Count - 1].Activate();
          }
          // Returning with hasError set makes finally show all collected failure lines in one
          // error box.
          if (hasError) {
            errorMessage = errors.ToString();
            return;
          }
        }
        else if (ActiveRow != null) {
          DataRowView projectView;
          if (ActiveRow.Band.Key == "FK_Task__Project") {
            projectView = ActiveRow.ParentRow.ListObject as DataRowView;
          }
          else {
            projectView = ActiveRow.ListObject as DataRowView;
          }
          // Single-row case: the active row's project, or the parent project of a task row, is
          // generated. On success the selection is replaced with the new project, which is also
          // activated.
          generatedProjectKey = GenerateProject(projectView, ref errorMessage);
          if (!string.IsNullOrEmpty(errorMessage)) {
            hasError = true;
            errorMessage = GlossaryTerms.Instance.Translate(errorMessage);
            return;
          }
          Selected.Rows.Clear();
          SelectProjectRow(generatedProjectKey, true);
        }
      }
      finally {
        EndUpdate();
        Cursor = previousCursor;
        if (hasError) {
          MessageBox.Show(FindForm(), GlossaryTerms.Instance.Translate(errorMessage), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }

    /// <summary>
    /// Returns the last error and clears it.
    /// </summary>
    public string GetLastError() {
      // Read-and-clear: a second call without a new error returns an empty string.
      string lastError = _lastError;
      _lastError = string.Empty;
      return lastError;
    }

    #endregion

    #region Private Methods
    // Raises the Save event and refreshes the assigned columns of the selected rows
    private void OnSave(object sender, CancelEventArgs e) {
      // The assigned columns are refreshed even when a handler cancels the save.
      if (Save != null) {
        Save(sender, e);
      }
      RefreshSelectedRowsAssignedColumn();
    }

    protected virtual void OnTaskSave(CancelEventArgs e) {
      if (TaskSave != null) {
        TaskSave(this, e);
      }
    }

    protected virtual void OnTaskUndo(CancelEventArgs e) {
      if (TaskUndo != null) {
        TaskUndo(this, e);
      }
    }

    protected virtual void OnEditing(GridEditEventArgs e) {
      // The delegate is copied to a local first, so the null check and the call use the same
      // handler list.
      var eventHandler = Editing;
      if (eventHandler != null) {
        eventHandler(this, e);
      }
    }

    /// <summary>
    /// Uses two facades with constraints off: extensionData holds the template row edited in the
    /// extension form, and updateData receives one copied row per project and saves it. If
    /// AddNewExtension returns an integer key and the dialog is canceled, nothing is written.
    /// </summary>
    private void CreateExtensions(int[] projectKeys, DataSet projectData) {
      ProjectSetupFacade extensionData = new ProjectSetupFacade();
      extensionData.Initialize();
      extensionData.EnforceConstraints = false;
      ProjectSetupFacade updateData = new ProjectSetupFacade();
      updateData.Initialize();
      updateData.EnforceConstraints = false;
      DataTable extensionTable = updateData.Tables["Project_Extension"];
      extensionData.LoadExtensionsForProjects(projectKeys);

      ProjectExtensionSetupForm extensionSetupForm = new ProjectExtensionSetupForm();
      extensionSetupForm.BindData(extensionData, "Project_Extension");
      object extensionKey;
      try {
        extensionKey = extensionSetupForm.AddNewExtension();
        if (extensionKey is int && extensionSetupForm.ShowDialog() == DialogResult.Cancel) {
          return;
        }
      }
      finally {
        // The form is disposed whether the dialog was confirmed, canceled or threw.
        extensionSetupForm.Dispose();
      }

      DataRow extensionRow = null;
      StringBuilder failedProjects = new StringBuilder();
      try {
        // The loaded project data is merged in so that failed saves can be reported by project
        // number. If the template row cannot be found by its key, the method stops without writing
        // anything.
        updateData.Merge(projectData);
        extensionRow = extensionData.Tables["Project_Extension"].Rows.Find(extensionKey);
        if (extensionRow == null) {
          return;
        }
        // The table is cleared before each project, so every Update sends only that project's new
        // extension, which copies the extension number and due date from the template. For two
        // projects, two separate saves run, and a failure in one does not stop the other.
        foreach (int projectKey in projectKeys) {
          extensionTable.Clear();
          DataRow newExtensionRow = extensionTable.NewRow();
          newExtensionRow[ProjectExtensionEntity.ProjectKey] = projectKey;
          newExtensionRow[ProjectExtensionEntity.ExtensionNumber] = extensionRow[ProjectExtensionEntity.ExtensionNumber];
          newExtensionRow[ProjectExtensionEntity.DueDate] = extensionRow[ProjectExtensionEntity.DueDate];
          extensionTable.Rows.Add(newExtensionRow);
          updateData.Update();
          if (updateData.HasErrors) {
            // A failed save is reported by looking up the project number through the new row's
            // project key. The padding indents the number under the heading of the message.
            DataRow projectRow = updateData.Tables["Project"].Rows.Find(newExtensionRow[ProjectExtensionEntity.ProjectKey]);
            if (projectRow != null) {
              failedProjects.Append("                                 ");
              failedProjects.AppendLine(projectRow.Field<int>(ProjectEntity.ProjectNumber).ToString(Formatter.CurrentCulture));
            }
          }
        }
      }
      finally {
        // The template row is taken out of extensionData again whether the saves succeeded or not.
        if (extensionRow != null) {
          extensionData.Tables["Project_Extension"].Rows.Remove(extensionRow);
        }
      }

      // Any failure shows a warning that lists the failed project numbers and skips the success
      // message. Full success shows an optional prompt registered under the
      // "ProjectExtensionSuccess" key.
      if (failedProjects.Length > 0) {
        StringBuilder message = new StringBuilder();
        message.Append(StringFormatter.Format(SetupStrings.ManageProjectsGrid_AddExtensionErrorMessage, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural));
        message.AppendLine();
        message.Append(failedProjects.ToString());
        MessageBox.Show(FindForm(), message.ToString(), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      ConfigurablePromptDialog.ShowOptionalPrompt(SetupStrings.ManageProjectsGrid_AddExtensionSuccessMessage, "ProjectExtensionSuccess", BrandManager.GetProductName(Formatter.CurrentUICulture), ConfigurablePromptDialogButtons.OK, false);
    }

    /// <summary>
    /// The schedule item key is read with as int?, so a missing key reaches the multiple-office
    /// view check as null. Failing that check shows a project or task worded message and opens no
    /// form.
    /// </summary>
    private void OpenSetupFormForActiveRow() {
      DataRowView rowView = ActiveRow.ListObject as DataRowView;
      if (rowView == null) {
        return;
      }
      IDataService dataService = ServiceManager.CurrentDataService;
      if (!Project.CheckScheduleItemHasMultipleOfficeRole(dataService, rowView[ProjectEntity.ScheduleItemKey] as int?, Privileges.CSP_Data_SchItem_Project_View_MOSS, Privileges.CSP_Data_SchItem_Project_View_MOSO)) {
        string message;
        if (ActiveRow.Band.Key == "Project") {
          message = StringFormatter.Format(SetupStrings.ManageProjectsGrid_InsufficentMultiOfficeSecurityForProjectErrorMessage,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Plural,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Plural);
        }
        else {
          message = StringFormatter.Format(SetupStrings.ManageProjectsGrid_InsufficientMultiOfficeSecurityForTaskErrorMessage,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Plural,
                                           GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Plural);
        }
        MessageBox.Show(FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      // Grid painting is suspended while the modal form is open and resumed in finally. If the
      // active row is in neither band, no form opens.
      BeginUpdate();
      try {
        if (ActiveRow.Band.Key == "Project") {
          using (ProjectSetupForm projectSetupForm = GetProjectSetupForm((int)rowView[ProjectEntity.ProjectKey])) {
            projectSetupForm.ClientKey = _clientKey;
            projectSetupForm.ProjectKey = rowView[ProjectEntity.ProjectKey];
            // The project form is editable with either edit-project or edit-task permission,
            // unless the project's engagement is in the locked set.
            bool readOnly = !(HasEditProjectPermission | HasEditTaskPermission);
            if (!readOnly && _lockedEngagements != null && _lockedEngagements.Contains((int)rowView[ProjectEntity.EngagementKey])) {
              readOnly = true;
            }
            projectSetupForm.ReadOnly = readOnly;
            projectSetupForm.ShowDialog(this);
            return;
          }
        }
        if (ActiveRow.Band.Key == "FK_Task__Project") {
          using (TaskSetupForm taskSetupForm = GetTaskSetupForm()) {
            taskSetupForm.TaskKey = rowView[TaskEntity.TaskKey];
            // The task form is read-only without the flag or the task-edit privilege. Task rows
            // not yet saved skip the extra checks. For other rows, a locked engagement forces
            // read-only. Otherwise the parent project's original engagement key is validated
            // against the current one with the multiple-office edit privileges, and an invalid
            // result forces read-only.
            bool readOnly = !HasEditTaskPermission || !dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit);
            if (!readOnly && rowView.Row.RowState != DataRowState.Added) {
              DataRow projectRow = rowView.Row.GetParentRow("FK_Task__Project");
              if (_lockedEngagements != null && _lockedEngagements.Contains((int)projectRow[ProjectEntity.EngagementKey])) {
                readOnly = true;
              }
              else {
                int? originalEngagementKey = projectRow[ProjectEntity.EngagementKey, DataRowVersion.Original] as int?;
                int? engagementKey = projectRow[ProjectEntity.EngagementKey] as int?;
                if (originalEngagementKey.HasValue) {
                  bool? engagementInvalid = ProjectSetupScreen.ValidateEngagement(this, dataService, rowView.Row, rowView.Row.Table.DataSet,
                    Engagement.HasMultipleOfficePrivileges(dataService, originalEngagementKey.Value, rowView.Row.Table.DataSet, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO),
                    engagementKey, null);
                  if (engagementInvalid.HasValue && engagementInvalid.Value) {
                    readOnly = true;
                  }
                }
              }
            }
            taskSetupForm.ReadOnly = readOnly;
            taskSetupForm.ShowDialog(FindForm());
            return;
          }
        }
      }
      finally {
        EndUpdate();
      }
    }

    /// <summary>
    /// Needs a schedule item parent and a series grandparent, and throws without them.
    /// Project.Generate writes the new project into the grid's DataSet and returns the error text
    /// as Item2.
    /// </summary>
    private int GenerateProject(DataRowView row, ref string errorMsg) {
      if (row == null) {
        throw new ArgumentNullException("row");
      }
      DataRow seriesRow = null;
      DataRow scheduleItemRow = row.Row.GetParentRow("FK_Project__Schedule_Item");
      if (scheduleItemRow != null) {
        seriesRow = scheduleItemRow.GetParentRow("FK_Schedule_Item__Schedule_Item_Series");
      }
      if (seriesRow == null) {
        throw new InvalidOperationException("The project row must have a related series row.");
      }
      IDataService dataService = ServiceManager.CurrentDataService;
      DataSet gridData = (DataSet)DataSource;
      Project project = new Project(gridData, dataService);
      errorMsg = project.Generate(row.Row[ProjectEntity.ProjectTemplateKey], row.Row[ProjectEntity.EngagementClientKey], row.Row[ProjectEntity.CurrentDueDate] as DateTime?, null, true, row.Row, seriesRow, _isProjectManagement, gridData, true).Item2;
      // Finds the generated row as the project with the same template and engagement and a later
      // due date. Exactly one match returns its key. Zero matches, or several because later
      // periods already exist, return -1.
      string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3} AND {4:@} > {5}",
                                    ProjectEntity.ProjectTemplateKey, row[ProjectEntity.ProjectTemplateKey],
                                    ProjectEntity.EngagementKey, row[ProjectEntity.EngagementKey],
                                    ProjectEntity.CurrentDueDate, row[ProjectEntity.CurrentDueDate]);
      DataRow[] nextProjects = gridData.Tables["Project"].Select(filter);
      if (nextProjects.Length == 1) {
        return (int)nextProjects[0][ProjectEntity.ProjectKey];
      }
      return -1;
    }
    #endregion
    
    #region Private: Grid Configuration

    /// <summary>
    /// Rebuilt on every access, so the budget role is checked each time. Both
    /// GridEffects.InitializeLayout and GridEffects.PerformTranslation receive this list: each
    /// entry pairs a column name with a caption action and a settings action.
    /// </summary>
    private IEnumerable<ColumnConfiguration> ProjectColumnConfigurations {
      get {
        bool hasBudgetRole = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget);
        return new List<ColumnConfiguration> {
                  new ColumnConfiguration(ProjectEntity.ProjectNumber,
                  col => {   
                    col.Header.Caption = SetupStrings.ManageProjectsGrid__ProjectNumberColumn;
                    col.ColumnChooserCaption = StringFormatter.Format(Strings.ManageProjectsView_ProjectNumberColumnChooserCaption, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
                  },
                  col => {
                    // Project number is the default ascending sort, cannot be grouped, and is
                    // shown through the editor that uses NextAvailableDataFilter.
                    col.SortIndicator = SortIndicator.Ascending;
                    col.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
                    col.CellAppearance.TextHAlign = HAlign.Right;
                    col.EditorComponent = _nextAvailableNumberTextEditor;
                  }),
                  new ColumnConfiguration(ProjectEntity.ProjectTemplateProjectTemplateId,
                    col => {
                      col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;
                    },
                    col => {
                    }),
                  new ColumnConfiguration(ProjectEntity.Description,
                    col => {
                      col.Header.Caption = StringFormatter.Format(SetupStrings.ManageProjectsGrid_ProjectDescriptionColumn,
                                                                  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
                    },
                    col => {
                      col.Width = 200;
                    }),
                  new ColumnConfiguration(ProjectEntity.EngagementTemplateEngagementTemplateId,
                    col => {
                      col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular;
                    },
                    col => {
                    }),
                  new ColumnConfiguration(ProjectEntity.TrackingDescriptionDescription,
                    col => {
                      col.Header.Caption = SetupStrings.ManageProjectsGrid_TrackingColumn;
                    },
                    col => {}),
                  new ColumnConfiguration(ProjectEntity.TargetStartDate, 
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_TargetStartColumnHeader;
                    },
                    col => {
                      col.Hidden = true;
                    }),
                  new ColumnConfiguration(ProjectEntity.TargetCompleteDate,
                    col => {
                      col.Header.Caption = SetupStrings.ManageProjectsGrid_TargetCompleteColumn;
                    },
                    col => {}),
                  new ColumnConfiguration(ProjectEntity.ResponsibleStaffDescription,
                    col => {
                      col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
                    },
                    col => {}),
                  new ColumnConfiguration(ProjectEntity.AssignedStaffList,
                    col => {
                      col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.AssignedStaff).Singular; 
                    },
                    col => {}),
                  new ColumnConfiguration(InWorkQueueColumn,
                    col => {
                      col.Header.Caption = SetupStrings.ManageProjectsGrid_InWorkQueueColumn;
                    },
                    col =>{}),
                  new ColumnConfiguration(StaffQualificationColumn,
                    col => {
                      col.Header.Caption = StringFormatter.Format(SetupStrings.ManageProjectsGrid_StaffQualificationsColumn, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffQualification).Singular); 
                    },
                    col =>{}),
                  new ColumnConfiguration(ProjectEntity.IsExtended,
                  col => {
                    col.Header.Caption = SetupStrings.ManageProjectsView_IsExtendedColumnHeader;
                  },
                  col =>{}),
                  new ColumnConfiguration(ProjectEntity.ExtensionNumber,
                  col => {
                    col.Header.Caption = Strings.ManageProjectsView_ExtensionColumnHeader;
                  },
                  col => {
                    // Extension numbers are shown through the editor that uses HideZeroDataFilter.
                    col.EditorComponent = _extensionTextEditor;
                  }),
                  new ColumnConfiguration(ProjectEntity.CurrentDueDate,
                  col => {
                    col.Header.Caption = Strings.ManageProjectsView_DueColumnHeader;
                  },
                  col => {}),
                  new ColumnConfiguration(ProjectEntity.PriorityDescription,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_PriorityColumnHeader;
                    },
                    col => {}),
                  new ColumnConfiguration(ProjectEntity.ReceivedDate,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_ReceivedColumnHeader;
                    },
                    col => {
                      col.Hidden = true;
                    }),
                  new ColumnConfiguration(ProjectEntity.ActualStartDate,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_StartedColumnHeader;
                    },
                    col => {
                      col.Hidden = true;
                    }),
                  new ColumnConfiguration(ProjectEntity.ActualCompleteDate,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_CompletedColumnHeader;
                    },
                    col => {
                      col.Hidden = true;
                    }),
                  new ColumnConfiguration(ProjectEntity.AssignedStaffStaffId,
                    col => {
                      col.Header.Caption = StringFormatter.Format(Strings.ManageProjectsView_PrimaryAssignedIdColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.AssignedStaff).Singular);
                    },
                    col => {
                      col.Hidden = true;
                    }),
                   new ColumnConfiguration(ProjectEntity.AssignedStaffDescription,
                    col => {
                      col.Header.Caption = StringFormatter.Format(Strings.ManageProjectsView_PrimaryAssignedColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.AssignedStaff).Singular);
                    },
                    col => {
                      col.Hidden = true;
                    }),
                  new ColumnConfiguration(ProjectEntity.Comments,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_NotesColumnHeader;
                    },
                    col => {
                      col.Hidden = true;
                    }),
                  new ColumnConfiguration(ProjectEntity.HasTasks,
                  col => {
                    col.Header.Caption = StringFormatter.Format(Strings.ManageProjectsView_HasTaskColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural);
                  },
                  col => {
                    col.Hidden = true;
                  }),
                  new ColumnConfiguration(ProjectEntity.HasTimeWithoutTask,
                  col => {
                    col.Header.Caption = StringFormatter.Format(Strings.ManageProjectsView_HasTimeWithoutTasksColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural);
                    col.Header.ToolTipText = StringFormatter.Format(Strings.ManageProjectsView_HasTimeWithoutTaskToolTip, 
                                                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular, 
                                                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural);
                  },
                  col => {
                    col.Hidden = true;
                  }),
                  new ColumnConfiguration(ProjectEntity.BudgetedHours,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_BudgetedHoursColumnHeader;
                    },
                    col => {
                      // Numeric budget columns use calculator editors with the scale of their
                      // source column. Every budget column starts hidden and appears in the column
                      // chooser only for users with the budget role.
                      GridEffects.SetColumnCalculator(col, ImpliedDecimalType.None, false, ScheduleItemEntity.BudgetedHours.Scale);
                      col.Hidden = true;
                      col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                    }), 
                  new ColumnConfiguration(ProjectEntity.PostedActualHours,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_ActualHoursColumnHeader;
                    },
                    col => {
                      GridEffects.SetColumnCalculator(col, ImpliedDecimalType.None, false, SheetEntryEntity.UnitsColumnDescriptor.Scale);
                      col.Hidden = true;
                      col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                    }), 
                  new ColumnConfiguration(ProjectEntity.BudgetedHoursVariance,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_BudgetedHoursVarianceColumnHeader;
                    },
                    col => {
                      GridEffects.SetColumnCalculator(col, ImpliedDecimalType.None, false, ScheduleItemEntity.BudgetedHours.Scale);
                      col.Hidden = true;
                      col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                    }),
                  new ColumnConfiguration(ProjectEntity.IsOverBudgetedHours,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_IsOverBudgetedHoursColumnHeader;
                    },
                    col => {
                      col.Hidden = true;
                      col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                    }), 
                  new ColumnConfiguration(ProjectEntity.PostedActualAmount,
                  col => {
                      col.Header.Caption = Strings.ManageProjectsView_ActualAmountColumnHeader;
                    },
                    col => {
                      GridEffects.SetColumnCalculatorCurrency(col);
                      col.Hidden = true;
                      col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                    }),
                  new ColumnConfiguration(ProjectEntity.BudgetedAmount,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_BudgetedAmountColumnHeader;
                    },
                    col => {
                      GridEffects.SetColumnCalculatorCurrency(col);
                      col.Hidden = true;
                      col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                    }), 
                  new ColumnConfiguration(ProjectEntity.BudgetedAmountVariance, 
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_BudgetedAmountVarianceColumnHeader;
                    },
                    col => {
                      GridEffects.SetColumnCalculatorCurrency(col);
                      col.Hidden = true;
                      col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                    }),
                  new ColumnConfiguration(ProjectEntity.IsOverBudgetedAmount,
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_IsOverBudgetedAmountColumnHeader;
                     },
                    col => {
                      col.Hidden = true;
                      col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                    }), 
                  new ColumnConfiguration(ProjectEntity.RemainingHours, 
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_RemainingHoursColumnHeader;
                    },
                    col => {
                      // Remaining hours is shown through the editor that uses
                      // RemainingHoursDataFilter, and is subject to the same budget-role rule for
                      // the column chooser.
                      col.EditorComponent = _remainingHoursEditor;
                      col.Hidden = true;
                      col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                    }), 
                  new ColumnConfiguration(ProjectEntity.PercentComplete, 
                    col => {
                      col.Header.Caption = Strings.ManageProjectsView_PercentCompleteColumnHeader;
                    },
                    col => {
                      // Percent complete uses a percent calculator with the scale of the column.
                      GridEffects.SetColumnCalculator(col, ImpliedDecimalType.Percent, true, ProjectEntity.PercentComplete.Scale);
                      col.Hidden = true;
                      col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                    })
              };
      }
    }

    /// <summary>
    /// Like the project list, this is rebuilt on every access. The project-identifying columns are
    /// hidden by default because task rows sit under their project row.
    /// </summary>
    private IEnumerable<ColumnConfiguration> TaskColumnConfigurations {
      get {
        bool hasBudgetRole = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget);
        return new List<ColumnConfiguration>() {
                new ColumnConfiguration(TaskEntity.ProjectTemplateProjectTemplateId,
                col => {
                  col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;
                  },
                col =>{
                  col.Hidden = true;
                  }),
                  new ColumnConfiguration(TaskEntity.ProjectDescription,
                  col => {
                    col.Header.Caption = StringFormatter.Format(Strings.ManageProjectsView_ProjectDescriptionColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
                  },
                  col =>{
                    col.Hidden = true;
                  }),  
                  new ColumnConfiguration(TaskEntity.ProjectProjectNumber,
                  col => {
                    col.Header.Caption = StringFormatter.Format(Strings.ManageTasksView_ProjectNumberColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
                  },
                  col => {
                    col.Hidden = true;
                    col.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
                    col.CellAppearance.TextHAlign = HAlign.Right;
                    col.EditorComponent = _nextAvailableNumberTextEditor;
                  }), 
                  new ColumnConfiguration(TaskEntity.CompletionOrder, 
                  col => {
                    col.Header.Caption = SetupStrings.ManageProjectsGrid_OrderColumn;
                  },
                  col => {
                    // Tasks are sorted ascending by completion order within each project.
                    col.SortIndicator = SortIndicator.Ascending;
                    col.CellAppearance.TextHAlign = HAlign.Right;
                  }), 
                  new ColumnConfiguration(TaskEntity.Description, 
                  col => {
                    col.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Schedule_Item", ScheduleItemEntity.Description);
                  },
                  col =>{}),  
                  new ColumnConfiguration(TaskEntity.Ready,
                  col => {
                    col.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Task", TaskEntity.Ready);
                  },
                  col =>{}), 
                  new ColumnConfiguration(TaskEntity.ActivityActivityId,
                  col => {
                    col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
                  },
                  col =>{}), 
                  new ColumnConfiguration(TaskEntity.ActivityDescription,
                  col => {
                    col.Header.Caption = StringFormatter.Format(SetupStrings.ManageProjectsGrid_ActivityDescriptionColumn, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular);
                  },
                  col =>{}),
                  new ColumnConfiguration(TaskEntity.TargetStartDate,
                  col => {
                    col.Header.Caption = Strings.ManageTasksView_TargetStartColumnHeader;
                  },
                  col => {
                    col.Hidden = true;
                  }),
                  new ColumnConfiguration(TaskEntity.TargetCompleteDate,
                  col => {
                    col.Header.Caption = SetupStrings.ManageProjectsGrid_TargetCompleteTaskColumn;
                  },
                  col =>{}),
                  new ColumnConfiguration(TaskEntity.TrackingDescriptionDescription,
                  col => {
                    col.Header.Caption = SetupStrings.ManageProjectsGrid_TrackingTaskColumn;
                  },
                  col =>{}),   
                  new ColumnConfiguration(TaskEntity.AssignedStaffList,
                  col => {
                    col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.AssignedStaff).Singular;
                  },
                  col =>{}),
                  new ColumnConfiguration(InWorkQueueColumn,
                  col => {
                    col.Header.Caption = SetupStrings.ManageProjectsGrid_InWorkQueueTaskColumn;
                  },
                  col =>{}),
                  new ColumnConfiguration(StaffQualificationColumn,
                  col => {
                    col.Header.Caption = StringFormatter.Format(SetupStrings.ManageProjectsGrid_StaffQualificationsTaskColumn, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffQualification).Singular);
                  },
                  col =>{}),
                  new ColumnConfiguration(TaskEntity.AssignedStaffIdList,
                      col => {
                        col.Header.Caption = StringFormatter.Format(Strings.ManageTasksView_AssignedIDColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.AssignedStaff).Singular);
                      },
                      col =>{
                        col.Hidden = true;
                  }),
                  new ColumnConfiguration(TaskEntity.ActualStartDate,
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_StartedColumnHeader;
                      },
                      col =>{
                        col.Hidden = true;
                  }),
                  new ColumnConfiguration(TaskEntity.ActualCompleteDate,
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_CompletedColumnHeader;
                      },
                      col =>{
                        col.Hidden = true;
                  }),
                  new ColumnConfiguration(TaskEntity.Comments,
                  col => {
                    col.Header.Caption = Strings.ManageTasksView_Notes;
                  },
                  col =>{
                    col.Hidden = true;
                  }),
                  new ColumnConfiguration(TaskEntity.TaskNumber,
                  col => {
                    col.Header.Caption = StringFormatter.Format(Strings.ManageTasksView_TaskNumberColumnHeader, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular);
                  },
                  col => {
                    col.Hidden = true;
                    col.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
                    col.CellAppearance.TextHAlign = HAlign.Right;
                    col.EditorComponent = _nextAvailableNumberTextEditor;
                  }), 
                  new ColumnConfiguration(TaskEntity.BudgetedHours,
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_BudgetedHoursColumnHeader;
                      },
                      col => {
                        GridEffects.SetColumnCalculator(col, ImpliedDecimalType.None, false, ScheduleItemEntity.BudgetedHours.Scale);
                        col.Hidden = true;
                        col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                      }), 
                  new ColumnConfiguration(TaskEntity.PostedActualHours,
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_ActualHoursColumnHeader;
                      },
                      col => {
                        GridEffects.SetColumnCalculator(col, ImpliedDecimalType.None, false, SheetEntryEntity.UnitsColumnDescriptor.Scale);
                        col.Hidden = true;                        
                        col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                      }), 
                  new ColumnConfiguration(TaskEntity.BudgetedHoursVariance, 
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_BudgetedHoursVarianceColumnHeader;
                      },
                      col => {
                        GridEffects.SetColumnCalculator(col, ImpliedDecimalType.None, false, ScheduleItemEntity.BudgetedHours.Scale);
                        col.Hidden = true;
                        col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                      }),
                  new ColumnConfiguration(TaskEntity.IsOverBudgetedHours, 
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_IsOverBudgetedHoursColumnHeader;
                      },
                      col => {
                        col.Hidden = true;
                        col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                      }),
                  new ColumnConfiguration(TaskEntity.PostedActualAmount,
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_ActualAmountColumnHeader;
                      },
                      col => {
                        GridEffects.SetColumnCalculatorCurrency(col);
                        col.Hidden = true;
                        col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                      }), 
                  new ColumnConfiguration(TaskEntity.BudgetedAmount, 
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_BudgetedAmountColumnHeader;
                      },
                      col => {
                        GridEffects.SetColumnCalculatorCurrency(col);
                        col.Hidden = true;
                        col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                      }), 
                  new ColumnConfiguration(TaskEntity.BudgetedAmountVariance, 
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_BudgetedAmountVarianceColumnHeader;
                      },
                      col => {
                        GridEffects.SetColumnCalculatorCurrency(col);
                        col.Hidden = true;
                        col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                      }), 
                  new ColumnConfiguration(TaskEntity.IsOverBudgetedAmount,
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_IsOverBudgetedAmountColumnHeader;
                      },
                      col => {
                        col.Hidden = true;
                        col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                      }), 
                  new ColumnConfiguration(TaskEntity.RemainingHours, 
                      col => {
                        col.Header.Caption = Strings.ManageTasksView_RemainingHoursColumnHeader; 
                      },
                      col => {
                        col.EditorComponent = _remainingHoursEditor;
                        col.Hidden = true;
                        col.ExcludeFromColumnChooser = hasBudgetRole ? ExcludeFromColumnChooser.False : ExcludeFromColumnChooser.True;
                      })
                        
            };
      }
    }

    /// <summary>
    /// The unbound columns are added only if they are missing, because layout initialization can
    /// run again on a rebind. In Work Queue is typed bool to hold the bool that
    /// RefreshAssignedColumn writes.
    /// </summary>
    private void ConfigureProjectBand() {
      var projectBand = DisplayLayout.Bands["Project"];
      projectBand.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural;                     
      projectBand.Expandable = true;

      // This column does not correspond to a database column.  It's used to add the... icon
      if (!projectBand.Columns.Exists(InWorkQueueColumn)) {
        UltraGridColumn col = projectBand.Columns.Add(InWorkQueueColumn, string.Empty);
        col.DataType = typeof(bool);
      }

      if (!projectBand.Columns.Exists(StaffQualificationColumn)) {
        projectBand.Columns.Add(StaffQualificationColumn, string.Empty);
      }

      // Allow searching in TrackingDescriptionDescription column
      projectBand.Columns[ProjectEntity.TrackingDescriptionKey].AllowRowFiltering = DefaultableBoolean.True;

      // Column captions and settings are applied before the boolean check image effect, which then
      // covers the bool columns, including the unbound one.
      GridEffects.InitializeLayout(projectBand, ProjectColumnConfigurations);
      GridEffects.ApplyBooleanCheckImageColumnEffect(projectBand);
    }

    private void ConfigureTaskBand() {
      // Called only when tasks are shown. A missing task band raises InvalidOperationException
      // instead of leaving the band half configured.
      UltraGridBand taskBand = DisplayLayout.Bands["FK_Task__Project"];

      if(taskBand == null) {
        throw new InvalidOperationException("The Task Band could not be configured.");
      }
      taskBand.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural;

      // Task columns can be resized independently of the project band.
      taskBand.Override.AllowColSizing = AllowColSizing.Free;

      // This column does not correspond to a database column.  It's used to add the... icon
      if (!taskBand.Columns.Exists(InWorkQueueColumn)) {
        var col = taskBand.Columns.Add(InWorkQueueColumn, string.Empty);
        col.DataType = typeof(bool);
      }
      
      if (!taskBand.Columns.Exists(StaffQualificationColumn)) {
        taskBand.Columns.Add(StaffQualificationColumn, string.Empty);
      }

      GridEffects.InitializeLayout(taskBand, TaskColumnConfigurations);
      GridEffects.ApplyBooleanCheckImageColumnEffect(taskBand);
    }
    #endregion

    #region Private: Setup Forms
    /// <summary>
    /// The form shares this grid's BindingContext. In project-management mode it gets its own
    /// facade: empty for a new project (null key), otherwise loaded with the project, its tasks and
    /// its extensions. Handlers hooked here are released by projectSetupForm_Disposed.
    /// </summary>
    private ProjectSetupForm GetProjectSetupForm(int? projectKey) {
      ProjectSetupForm projectSetupForm = new ProjectSetupForm {
        BindingContext = BindingContext,
        HideSchedulingButton = true
      };
      if (IsProjectManagement) {
        ProjectSetupFacade data = new ProjectSetupFacade();
        data.Initialize();
        if (projectKey.HasValue) {
          data.Load(projectKey.Value);
          data.LoadTasksForProject(projectKey.Value);
          data.LoadExtensionsForProjects(new[] { projectKey.Value });
        }
        projectSetupForm.BindData(data);
      }
      else {
        projectSetupForm.BindData((DataSet)DataSource);
      }
      projectSetupForm.Save += ProjectSetupFormSave;
      projectSetupForm.TaskSave += projectSetupForm_TaskSave;
      projectSetupForm.TaskUndo += projectSetupForm_TaskUndo;
      projectSetupForm.Disposed += projectSetupForm_Disposed;
      return projectSetupForm;
    }

    /// <summary>
    /// Unhooks everything GetProjectSetupForm attached, so the form no longer holds references to
    /// this grid's handlers.
    /// </summary>
    private void projectSetupForm_Disposed(object sender, EventArgs e) {
      ProjectSetupForm projectSetupForm = (ProjectSetupForm)sender;
      projectSetupForm.Save -= ProjectSetupFormSave;
      projectSetupForm.TaskSave -= projectSetupForm_TaskSave;
      projectSetupForm.TaskUndo -= projectSetupForm_TaskUndo;
      projectSetupForm.Disposed -= projectSetupForm_Disposed;
    }

    /// <summary>
    /// Reads the project key cell of the active row, so there must be an active row. In
    /// project-management mode a key of zero or less leaves the form unbound. Only Save is
    /// forwarded, unlike the project form.
    /// </summary>
    private TaskSetupForm GetTaskSetupForm() {
      TaskSetupForm taskSetupForm = new TaskSetupForm {
        BindingContext = BindingContext,
        HideExtraButtons = true
      };

      if (IsProjectManagement) {
        int projectKey = (int)(ActiveRow.Cells[TaskEntity.ProjectKey].Value);
        if (projectKey > 0) {
          // Must pass as dataset with tasks and to make all code path work
          ProjectSetupFacade data = new ProjectSetupFacade();
          data.Initialize();
          data.Load(projectKey);
          data.LoadTasksForProject(projectKey);
          data.LoadExtensionsForProjects(new[] { projectKey });
          taskSetupForm.BindData(data, TaskDataMember);
        }
      }
      else {
        taskSetupForm.BindData((DataSet)DataSource, TaskDataMember);
      }
      taskSetupForm.Save += TaskSetupFormSave;
      taskSetupForm.Disposed += taskSetupForm_Disposed;
      return taskSetupForm;
    }

    private void taskSetupForm_Disposed(object sender, EventArgs e) {
      TaskSetupForm taskSetupForm = (TaskSetupForm)sender;
      taskSetupForm.Save -= TaskSetupFormSave;
      taskSetupForm.Disposed -= taskSetupForm_Disposed;
    }
    #endregion

    #region ITranslator Interface Methods

    /// <summary>
    /// Interface method to update text and context menu values based
    /// on curent UI culture.
    /// </summary>
    public void PerformTranslation() {
      // Runs again whenever the UI culture changes. Band and column captions are updated only
      // while data is bound and the band exists, and the task band is skipped when tasks are
      // hidden. Menu texts are rebuilt from the glossary terms. Schema captions are set only when
      // the source is a DataSet with a Project table.
      var projectsTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
      var tasksTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task);
	    var clientsTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client); 

      // Main Part: Grid.
      if(DataSource != null) {
        // Grid Columns
        if(DisplayLayout.Bands.Exists("Project")) {
          var projectBand = DisplayLayout.Bands["Project"];
          projectBand.Header.Caption = projectsTerm.Plural;
          GridEffects.PerformTranslation(projectBand, ProjectColumnConfigurations);
        }

        if(!_hideTasks && DisplayLayout.Bands.Exists("FK_Task__Project")) {
          var taskBand = DisplayLayout.Bands["FK_Task__Project"];
          taskBand.Header.Caption = tasksTerm.Plural;
          GridEffects.PerformTranslation(taskBand, TaskColumnConfigurations);
        }
      }

      // Context Menu
      _menuItemAddProject.Text = String.Format(CultureInfo.InvariantCulture, SetupStrings.ManageProjectsGrid_AddProjectMenuItem, projectsTerm.Singular);
      _menuItemAddProjects.Text = String.Format(CultureInfo.InvariantCulture, SetupStrings.ManageProjectsGrid_AddProjectsToMultipleClientMenuItem, projectsTerm.Plural, clientsTerm.Plural);

      _menuItemAddExtensions.Text = String.Format(CultureInfo.InvariantCulture, SetupStrings.ManageProjectsGrid_AddAvailableExtensionToSelectedProjectsMenuItem, projectsTerm.Plural);
      _menuItemEditProject.Text = String.Format(CultureInfo.InvariantCulture, SetupStrings.ManageProjectsGrid_EditSelectedProjectsMenuItem, projectsTerm.Plural);
      _menuItemDeleteProject.Text = String.Format(CultureInfo.InvariantCulture, SetupStrings.ManageProjectsGrid_DeleteSelectedProjectsMenuItem, projectsTerm.Plural);

      _menuItemGenerateNext.Text = String.Format(CultureInfo.InvariantCulture, SetupStrings.ManageProjectsGrid_GenerateNextProjectMenuItem, projectsTerm.Singular);

      _menuItemPreviewRoutingSheet.Text = String.Format(CultureInfo.InvariantCulture, SetupStrings.ManageProjectsGrid_PreviewRoutingSheetsForSelectedProjectsMenuItem, projectsTerm.Plural);
      _menuItemPrintGrid.Text = SetupStrings.ManageProjectsGrid_PrintGridMenuItem;

      _menuItemAddTask.Text = String.Format(CultureInfo.InvariantCulture, SetupStrings.ManageProjectsGrid_AddTaskMenuItem, tasksTerm.Singular);
      _menuItemEditTask.Text = String.Format(CultureInfo.InvariantCulture, SetupStrings.ManageProjectsGrid_EditTaskMenuItem, tasksTerm.Singular);
      _menuItemDeleteTask.Text = String.Format(CultureInfo.InvariantCulture, SetupStrings.ManageProjectsGrid_DeleteTaskMenuItem, tasksTerm.Singular);

      if (DataSource != null) {
        var dataSet = DataSource as DataSet;
        if (dataSet != null && dataSet.Tables.Contains("Project")) {
          var culture = Formatter.CurrentUICulture;
          DesktopEntityExtensions.SetCaptions(culture, dataSet, ProjectEntity.Instance);
        }
      }

      // Translate the context menus on the grid
      _menuItemPreviewRoutingSheet.PerformTranslation();
    }
    #endregion

    #region ContextMenu and Menu Items

    /// <summary>
    /// Every item is created once and reused; each popup clears the menu and adds a subset of these
    /// items again. The routing-sheet item is initialized with the report definition, this grid,
    /// and PreviewRoutingSheet as its callback.
    /// </summary>
    private void InitializeContextMenuItems() {
      _menuItemAddProject = new MenuItem();
      _menuItemAddProjects = new MenuItem();
      _menuItemAddExtensions = new MenuItem();
      _menuItemEditProject = new MenuItem();
      _menuItemDeleteProject = new MenuItem();
      _menuItemAddTask = new MenuItem();
      _menuItemEditTask = new MenuItem();
      _menuItemDeleteTask = new MenuItem();
      _menuItemGenerateNext = new MenuItem();
      _menuItemPrintGrid = new MenuItem();
      _menuItemPreviewRoutingSheet = new PrintJournalMenuItem();

      _menuItemAddProject.Click += menuItemAddProject_Click;
      _menuItemAddProjects.Click += menuItemAddProjects_Click;
      _menuItemAddExtensions.Click += menuItemAddExtensions_Click;
      _menuItemEditProject.Click += menuItemEditProject_Click;
      _menuItemDeleteProject.Click += menuItemDeleteProject_Click;
      _menuItemAddTask.Click += menuItemAddTask_Click;
      _menuItemEditTask.Click += menuItemEditTask_Click;
      _menuItemDeleteTask.Click += menuItemDeleteTask_Click;
      _menuItemGenerateNext.Click += menuItemGenerateNext_Click;
      _menuItemPrintGrid.Click += menuItemPrintPreview_Click;
      _menuItemPreviewRoutingSheet.Initialize(ReportDefinition.RoutingSheetGuid, this, PreviewRoutingSheet);

      ContextMenu = _gridContextMenu;
    }

    private void menuItemEditProject_Click(object sender, EventArgs e) {
      Edit();
    }

    private void menuItemAddProject_Click(object sender, EventArgs e) {
      AddProject();
    }

    private void menuItemAddProjects_Click(object sender, EventArgs e) {
      AddProjects();
    }

    private void menuItemAddExtensions_Click(object sender, EventArgs e)
    {
      AddExtensions();
    }

    private void menuItemDeleteProject_Click(object sender, EventArgs e) {
      Delete();
    }

    private void menuItemAddTask_Click(object sender, EventArgs e) {
      AddTask();
    }

    private void menuItemEditTask_Click(object sender, EventArgs e) {
      // Task edit and task delete share Edit and Delete with the project items, which decide per
      // row by band.
      Edit();
    }

    private void menuItemDeleteTask_Click(object sender, EventArgs e) {
      Delete();
    }

    private void menuItemGenerateNext_Click(object sender, EventArgs e) {
      GenerateProject();
    }

    private void menuItemPrintPreview_Click(object sender, EventArgs e)
    {
      this.PrintPreviewSafely();
    }

    /// <summary>
    /// Preview runs only if at least one project row is selected. AddReportRequest supplies one
    /// request entry for each selected project.
    /// </summary>
    private void PreviewRoutingSheet(object sender, EventArgs e) {
      if (Selected.Rows.Cast<UltraGridRow>().Any(row => row.Band.Key == "Project")) {
        ReportRequestBuilder.DisplayReportPreviewerForScreen(this, ReportDefinition.RoutingSheetGuid, _menuItemPreviewRoutingSheet.PrintJournalManager.SelectedReportKey, AddReportRequest);
      }
    }

    /// <summary>
    /// Maps each selected project key to its current due date, ignores task rows, and passes
    /// today's date to the print journal manager.
    /// </summary>
    private void AddReportRequest(DataRow reportFormat, DataTable reportRequests) {
      Dictionary<int, DateTime> projectDueDates = new Dictionary<int, DateTime>();
      foreach (UltraGridRow row in Selected.Rows) {
        if (row.Band.Key == "Project") {
          projectDueDates.Add((int)row.Cells[ProjectEntity.ProjectKey].Value, (DateTime)row.Cells[ProjectEntity.CurrentDueDate].Value);
        }
      }
      _menuItemPreviewRoutingSheet.PrintJournalManager.AddReportRequest(reportFormat, reportRequests, projectDueDates, DateTime.Today);
    }

    /// <summary>
    /// Setup page settings before print preview is called.
    /// </summary>
    /// <param name="e">CancellablePrintPreviewEventArgs</param>
    protected override void OnInitializePrintPreview(CancelablePrintPreviewEventArgs e) {
      base.OnInitializePrintPreview(e);

      // Landscape with half-inch margins, since margins are measured in hundredths of an inch.
      e.PrintDocument.DefaultPageSettings.Landscape=true;
      e.PrintDocument.DefaultPageSettings.Margins.Bottom = 50;
      e.PrintDocument.DefaultPageSettings.Margins.Left = 50;
      e.PrintDocument.DefaultPageSettings.Margins.Right = 50;
      e.PrintDocument.DefaultPageSettings.Margins.Top = 50;
    }

    /// <summary>
    /// Handle when the mouse has been clicked
    /// </summary>
    /// <param name="e">MouseEventArgs</param>
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) {
      // Only right-clicks matter, and they run before the context menu pops up, so the menu sees
      // the selection set here. Clicking an unselected row makes it the only selection. Clicking a
      // selected row keeps a multi-selection. The row under the pointer, or null, always becomes
      // the active row.
      base.OnMouseDown(e);

      // only care about right-click
      if (e.Button != MouseButtons.Right) {
        return;
      }

      UltraGridRow newActiveRow = null;
      if (DataSource != null) {
        UIElement element = DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
        if (element != null) {
          newActiveRow = (UltraGridRow)element.GetContext(typeof(UltraGridRow));
          if (newActiveRow == null || newActiveRow.IsGroupByRow) {
            // Group By or nothing was clicked
            if (_emulateExplorer) {
              Selected.Rows.Clear();
            }
          }
          else if (!newActiveRow.Selected) {
            // just select this row
            Selected.Rows.Clear();
            newActiveRow.Selected = true;
          }
        }
        else {
          // There is data, but nothing clicked on.
          if (_emulateExplorer) {
            Selected.Rows.Clear();
          }
        }
      }

      ActiveRow = newActiveRow;
    }

    /// <summary>
    /// Determines the allowable context on the context menu
    /// </summary>
    /// <param name="sender">object</param>
    /// <param name="e">EventArgs</param>
    private void gridContextMenu_Popup(object sender, EventArgs e) {
      // EN-1887 Changed logic to use Cursor.Position rather than PointToClient.  This fixes
      // a synchronization issue with the popup and the grid contents.
      Point popupPoint = Cursor.Position;

      // The menu is rebuilt from scratch on every popup. If the cursor is outside the control or
      // popups are disabled, it stays empty.
      _gridContextMenu.MenuItems.Clear();

      if (!ContextMenu.SourceControl.ClientRectangle.Contains(PointToClient(popupPoint)) || !_allowPopupMenu) {
        return;
      }

      int selectedRowCount = Selected.Rows.Count;

      // Without an active row or a selection, only the add-project items are offered.
      if (ActiveRow == null || selectedRowCount == 0) {
        ShowContextMenu();
      }
      // EN-1744: Don't display context menu unless the row was clicked
      // (EN-2048 - only include selected rows) on the context menu.
      else if (ActiveRow.Selected) {
        // The first selected row's band picks the menu, so a mixed selection is treated as all
        // projects or all tasks. When the active row is not selected, no row items are added at
        // all.
        UltraGridRow firstSelectedRow = Selected.Rows[0];
        if (firstSelectedRow.IsGroupByRow) {
          ShowContextMenu();
        }
        else {
          switch (firstSelectedRow.Band.Key) {
          case "Project":
            ShowProjectContextMenu(_hideTasks == false, selectedRowCount == 1);
            break;
          case "FK_Task__Project":
            ShowTaskContextMenu(selectedRowCount == 1);
            break;
          }
        }
      }

      // Print items follow a separator only when other items are already present, so the menu
      // never starts with a separator.
      _menuItemPreviewRoutingSheet.SetVisible(AllowPrintRoutingSheet && Selected.Rows.Count > 0 && Selected.Rows[0].Band.Key == "Project");
      bool hasRoutingSheet = _menuItemPreviewRoutingSheet.Visible;

      if (_allowGridPrinting || hasRoutingSheet) {
        if (_gridContextMenu.MenuItems.Count > 0) {
          _gridContextMenu.MenuItems.Add(new MenuItem("-"));
        }

        if (_allowGridPrinting) {
          _gridContextMenu.MenuItems.Add(_menuItemPrintGrid);  
        }

        if (hasRoutingSheet)
        {
          _gridContextMenu.MenuItems.Add(_menuItemPreviewRoutingSheet);
        }
      }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so Edit appears with edit permission, or with view
    /// permission when only one row is selected. A view-only user with two projects selected gets
    /// no Edit item. Add Task needs a single project and a visible task band.
    /// </summary>
    private void ShowProjectContextMenu(bool includeTask, bool singleRowSelected) {
      var items = new List<MenuItem>();
      if (HasAddProjectPermission) {
        items.Add(_menuItemAddProject);
        items.Add(_menuItemAddProjects);
        items.Add(_menuItemAddExtensions);
      }
      if (HasViewPermission && singleRowSelected || HasEditProjectPermission) {
        items.Add(_menuItemEditProject);
      }
      if (HasDeleteProjectPermission) {
        items.Add(_menuItemDeleteProject);
      }

      // show Add Task only with one project selected
      if (HasAddTaskPermission && singleRowSelected) {
        if (includeTask) {
          items.Add(new MenuItem("-"));
          items.Add(_menuItemAddTask);
        }
      }
      if (HasAddProjectPermission) {
        items.Add(new MenuItem("-"));
        items.Add(_menuItemGenerateNext);
      }
      if (items.Count > 0) {
        _gridContextMenu.MenuItems.AddRange(items.ToArray());
      }
    }

    /// <summary>
    /// Same Edit rule as for projects, using the task edit permission. The project add and generate
    /// items follow behind separators when add-project permission is held.
    /// </summary>
    private void ShowTaskContextMenu(bool singleRowSelected) {
      var items = new List<MenuItem>();
      if (HasAddTaskPermission) {
        items.Add(_menuItemAddTask);
      }
      if (HasViewPermission && singleRowSelected || HasEditTaskPermission) {
        items.Add(_menuItemEditTask);
      }
      if (HasDeleteTaskPermission) {
        items.Add(_menuItemDeleteTask);
      }
      if (HasAddProjectPermission) {
        items.Add(new MenuItem("-"));
        items.Add(_menuItemAddProject);
        items.Add(_menuItemAddProjects);
        items.Add(new MenuItem("-"));
        items.Add(_menuItemGenerateNext);
      }
      if (items.Count > 0) {
        _gridContextMenu.MenuItems.AddRange(items.ToArray());
      }
    }

    /// <summary>
    /// Fallback menu for empty space or a group-by row: only the two add-project items, and only
    /// with add permission.
    /// </summary>
    private void ShowContextMenu() {
      if (HasAddProjectPermission) {
        _gridContextMenu.MenuItems.Add(_menuItemAddProject);
        _gridContextMenu.MenuItems.Add(_menuItemAddProjects);
      }
    }

    /// <summary>
    /// The form is passed on as the sender, so Save handlers see which setup form saved.
    /// </summary>
    private void ProjectSetupFormSave(object sender, CancelEventArgs e) {
      OnSave(sender, e);
    }

    private void projectSetupForm_TaskSave(object sender, CancelEventArgs e) {
      OnTaskSave(e);
    }
    
    private void projectSetupForm_TaskUndo(object sender, CancelEventArgs e) {
      OnTaskUndo(e);
    }

    private void TaskSetupFormSave(object sender, CancelEventArgs e) {
      OnSave(sender, e);
    }
    #endregion

    /// <summary>
    /// Select a project row in the grid
    /// </summary>
    /// <param name="projectKey">int</param>
    /// <param name="activate">bool</param>
    public void SelectProjectRow(int projectKey, bool activate) {
      // Delegates to the base helper with the Project band and project key column. activate false
      // only selects, which GenerateProject uses to build a multi-row selection.
      SelectRowByColumnValue(DisplayLayout.Bands["Project"], ProjectEntity.ProjectKey, projectKey, activate);
    }

    /// <summary>
    /// Select a project row in the grid
    /// </summary>
    /// <param name="projectKey">int</param>
    public void SelectProjectRow(int projectKey) {
      // Selects and activates the matching project row.
      SelectProjectRow(projectKey, true);
    }

    /// <summary>
    /// Activate Project Row
    /// </summary>
    /// <param name="projectKey">int</param>
    /// <param name="select">bool</param>
    public void ActivateProjectRow(int projectKey, bool select) {
      ActivateRowByColumnValue(DisplayLayout.Bands["Project"], ProjectEntity.ProjectKey, projectKey, select);
    }
    
    /// <summary>
    /// Select a task row in the grid
    /// </summary>
    /// <param name="taskKey">The task key</param>
    public void SelectTaskRow(int taskKey) {
      // Always activates the matching task row as well; AddTask uses this to show a newly saved
      // task.
      SelectRowByColumnValue(DisplayLayout.Bands["FK_Task__Project"], TaskEntity.TaskKey, taskKey, true);
    }
  }
}
