/*
 * Staff calendar screen that keeps a table of chosen staff, loads their schedule data and Outlook
 * appointments in the background, and saves the chosen staff keys in the calendar settings. The
 * constructor binds the embedded StaffCalendarView to the settings and to the shared staff table.
 * The first RefreshData fills that table from the saved keys, keeping only staff the user may
 * view. Later changes come from the select-staff dialog or the view's StaffRemoved event; both
 * rebuild the table through RefreshStaff and restart the background load, keeping table, selection
 * data set and saved keys in step.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Practice.Resources;

using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using JetBrains.Annotations;

#endregion

namespace TelveTro.Practice.Presentation.View.CalendarView
{
  [NoZenlelixHelp("Misc")]
  public class StaffCalendarBaseScreen : CalendarBaseScreen
  {
    /// <summary>
    /// Holds the staff data set edited by the select-staff picker; it is cleared and refilled from
    /// the current keys before each dialog or removal.
    /// </summary>
    private readonly StaffSelectionModel _staffSelectionModel;
    /// <summary>
    /// Loads full staff rows for a key filter; used for the first load and for staff newly added
    /// through the picker.
    /// </summary>
    private readonly StaffDataLoader _staffDataLoader;
    /// <summary>
    /// Staff rows shown by the view. RefreshStaff calls Rows.Find on it, which needs a primary key,
    /// so the schema from StaffDataLoader is expected to key on staff_KEY.
    /// </summary>
    private readonly DataTable _staffDataTable;

    private IContainer components = null;
    /// <summary>
    /// True until the first RefreshData seeds the table from saved settings; later refreshes skip
    /// that load.
    /// </summary>
    private bool _firstTimeRefreshingStaffData = true;
    /// <summary>
    /// Caches per staff key whether the staff email is an Exchange user, so Outlook is asked at
    /// most once per staff; entries are only added in this class.
    /// </summary>
    private readonly Dictionary<int, bool> _mapOfStaffAndIsExchangeUser = new Dictionary<int, bool>();
    private StaffCalendarView _staffCalendarView;

    public StaffCalendarBaseScreen()
    {
      InitializeComponent();

      // Settings are only touched at run time, not in the designer; a null collection is replaced
      // with an empty one so RefreshData can read Count and Clear it.
      if (!DesignMode && !ZenlelixEnvironment.InVisualStudio)
      {
        if (CalendarSettings.SharedCalendarStaffKeySelectedCollection == null)
        {
          CalendarSettings.SharedCalendarStaffKeySelectedCollection =
            new SharedCalendarStaffKeyCollection();
        }
      }
      
      CalendarHeaderControl.ClientDropDownPanelVisible = false;

      _staffCalendarView.CalendarSettings = CalendarSettings;
      // Set these here as BB#11109 casues form resizing to not propagate to child controls 
      // before the child constructors get called....
      _staffCalendarView.ScreenSettings = ScreenSettings;
      _staffCalendarView.Settings = Settings;
      // Removing a staff member in the view drops its key from the settings and reloads; see
      // _staffCalendarView_StaffRemoved.
      _staffCalendarView.StaffRemoved += _staffCalendarView_StaffRemoved;
      CalendarBaseView = _staffCalendarView;
      _staffDataTable = StaffDataLoader.StaffDataTableWithSchema;
      // The view binds to the same table instance this class fills, so the merges and deletes in
      // RefreshData and RefreshStaff reach the view without rebinding.
      _staffCalendarView.StaffDataSource = _staffDataTable;

      // The loader and the selection model share the data service that is current at construction.
      var dataService = ServiceManager.CurrentDataService;
      _staffDataLoader = new StaffDataLoader(dataService);
      _staffSelectionModel = new StaffSelectionModel(dataService);
    }

    /// <summary>
    /// On the first call, an empty saved collection falls back to the logged-in user's staff key.
    /// Otherwise the saved keys are re-queried under the view-rights restriction, and only the keys
    /// the user may view are kept and saved back. Every call then updates the Exchange map before
    /// the base refresh.
    /// </summary>
    public override void RefreshData()
    {
      if (_firstTimeRefreshingStaffData)
      {
        var staffKeys = new HashSet<int>();
        SharedCalendarStaffKeyCollection staffKeyCollectionToSave = _staffCalendarView.CalendarSettings.SharedCalendarStaffKeySelectedCollection;
        // Example: with saved keys {5, 9} where the user may only view 5, the else branch leaves
        // both the collection and staffKeys as {5}.
        if (staffKeyCollectionToSave.Count <= 0)
        {
          // Added both to the saved settings and to the key set used for the staff query below.
          staffKeyCollectionToSave.Add(ServiceManager.CurrentAuthorization.StaffKey);
          staffKeys.Add(ServiceManager.CurrentAuthorization.StaffKey);
        }
        else
        {
          // Restriction pairing the view-for-self right on StaffKey with the view-for-others
          // rights applied through OfficeKey.
          var officeSecurityRestriction = TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(
            ServiceManager.CurrentDataService,
          Privileges.CSP_Data_StaffCal_View_ForSelf,
          Fields.StaffKey,
          Privileges.CSP_Data_StaffCal_View_ForOthers_MOSS,
          Privileges.CSP_Data_StaffCal_View_ForOthers_MOSO,
          Fields.OfficeKey);

          //// Exclude staff saved in the settings for which the user does not have view rights.
          var idFilter = new List<Expression>();
          
          foreach (int staffKey in staffKeyCollectionToSave)
          {
            idFilter.Add((Expression)staffKey);
          }
          // Returns only staff_KEY, for rows that are both in the saved list and allowed by the
          // restriction.
          var authorizedKeys = ServiceManager.CurrentDataService.QueryTable(
            Entities.Staff.Restrict((Fields.StaffKey.In(idFilter))
              & officeSecurityRestriction)
              .DropAllBut(Fields.StaffKey));
          // The collection is rebuilt from the query result, so staff the user may not view, or
          // that no longer exist, drop out of the saved settings.
          staffKeyCollectionToSave.Clear();
          foreach (var row in authorizedKeys.AsEnumerable())
          {
            var staffKey = row.Field<int>("staff_KEY");
            staffKeys.Add(staffKey);
            staffKeyCollectionToSave.Add(staffKey);
          }
        }
        
        var where = Fields.StaffKey.In(staffKeys.Select(x => (Expression)x).ToList());
        // Full rows for the resulting keys are merged into the shared table the view is bound to.
        _staffDataTable.Merge(_staffDataLoader.GetStaffDataAsTable(where));

        _firstTimeRefreshingStaffData = false;
      }

      // Runs before base.RefreshData so the Exchange map already covers every staff row when the
      // base refresh runs.
      RefreshStaffDataSource();
      base.RefreshData();
    }

    /// <summary>
    /// Adds an Exchange flag for each staff row not yet in the map. A staff with no email, or a
    /// machine without Outlook, gets false without a call to Outlook. If the Outlook check throws,
    /// the error form is shown and that staff gets no entry, so it is checked again on the next
    /// call.
    /// </summary>
    private void RefreshStaffDataSource()
    {
      foreach (DataRow staffRow in _staffDataTable.Rows)
      {
        var staffKey = (int)staffRow["staff_KEY"];
        if (!_mapOfStaffAndIsExchangeUser.ContainsKey(staffKey))
        {
          try
          {
            // The email column name is taken from ContactEmailEntity.Email converted to string.
            var email = staffRow.Field<string>((string)ContactEmailEntity.Email);
            var isExchangeUser = !string.IsNullOrEmpty(email)
                && OutlookManager.IsOutlookInstalled
                && OutlookManager.Instance.IsExchangeUser(email);
            _mapOfStaffAndIsExchangeUser.Add(staffKey, isExchangeUser);
          }
          catch (OutlookComWrapperException e)
          {
            OutlookErrorForm.Show(this, e);
          }
        }
      }
    }

    protected override void OnShowScreen()
    {
      base.OnShowScreen();
      // Subscribed on show and released in OnScreenChanging, so there is one subscription per
      // visit to the screen.
      _staffCalendarView.RegisterMapiFolderChangeEvents();
    }

    protected override void OnScreenChanging(ScreenChangingEventArgs e)
    {
      base.OnScreenChanging(e);
      // Clears the appointments added through ProgressChanged before the folder events are
      // released.
      _staffCalendarView.RemoveAllAppointments();
      _staffCalendarView.UnRegisterMapiFolderChangeEvents();
    }

    /// <summary>
    /// Builds the selections for a background load from the view's date range and items, every
    /// staff table row and the view's DateType. A clone of the current data service is passed, not
    /// the shared instance.
    /// </summary>
    protected override CalendarPaneSelections CalendarPaneSelections
    {
      get
      {
        var selections = CalendarBaseView.GetCalendarPaneSelections();

        return CalendarUtils.GetStaffCalendarViewSelections(
          ServiceManager.CurrentDataService.Clone(), 
          selections.StartDateLocalTime, 
          selections.EndDateLocalTime,
          selections.Items, 
          StaffSelectedModels,
          _staffCalendarView.DateType);
      }
    }

    protected StaffCalendarView StaffCalendarView
    {
      get { return _staffCalendarView; }
    }

    /// <summary>
    /// Every row of the staff table, unfiltered, as a new list; never null.
    /// </summary>
    [NotNull]
    private List<DataRow> StaffSelectedModels
    {
      get
      {
        var results = _staffDataTable.AsEnumerable().Select(x => x);
        return results.ToList();
      }
    }

    /// <summary>
    /// Runs on the background worker. Selections of any type other than StaffCalendarViewSelections
    /// cancel the work; otherwise loading is handed to CalendarUtils with the Exchange map and the
    /// view's description format.
    /// </summary>
    protected override void LoadData(CalendarPaneSelections data, BackgroundWorker worker, Collection<Exception> exceptionList, DoWorkEventArgs e)
    {
      var selections = data as StaffCalendarViewSelections;
      if (selections == null)
      {
        e.Cancel = true;
        return;
      }

      CalendarUtils.LoadStaffCalendarData(
        selections, e, worker, exceptionList, 
        _mapOfStaffAndIsExchangeUser, CalendarBaseView.ScheduleItemDescriptionFormatType);
    }

    /// <summary>
    /// Each progress result that carries OutlookData becomes an Outlook appointment in the view;
    /// other results are handled only by the base.
    /// </summary>
    protected override void ProgressChanged(FetchOperationResult result)
    {
      base.ProgressChanged(result);
      var outlookData = result.Data as OutlookData;
      if (outlookData != null)
      {
        _staffCalendarView.AddAppointment(AppointmentFactory.CreateOutlookAppointment(outlookData));
      }
    }

    /// <summary>
    /// Target dates use the staff schedule description; any other date type uses the schedule entry
    /// description in the view's format.
    /// </summary>
    protected override string GetScheduleItemDescription(DataRow row, int? ownerKey, ScheduleItemDateType dateType)
    {
      return dateType == ScheduleItemDateType.Target
        ? CalendarScheduleItem.GetStaffScheduleItemDescription(row)
        : CalendarScheduleItem.GetScheduleEntryAppointmentDescription(row, CalendarBaseView.ScheduleItemDescriptionFormatType);
    }

    protected DataTable StaffDataTable
    {
      get { return _staffDataTable; }
    }

    #region Staff Screens

    public override void PerformTranslation()
    {
      base.PerformTranslation();
      // The caption uses the singular glossary term for staff, so a renamed term shows in the
      // title.
      Text = StringFormatter.Format(Strings.StaffCalendarScreen_Title, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
    }

    /// <summary>
    /// Builds a restriction string matching items that overlap the range: Start before midnight of
    /// the exclusive upper date and End at or after midnight of the lower date. With lower L and
    /// upper U this gives ([Start] &lt; "U 12:00 AM") AND ([End] &gt;= "L 12:00 AM"). The "d"
    /// format is invariant, so the dates are always month/day/year.
    /// </summary>
    [NotNull]
    public static string GenerateAppointmentFilter(DateRange dateRange)
    {
      var result = StringFormatter.Format(
        @"([{0}] < ""{1} 12:00 AM"") AND ([{2}] >= ""{3} 12:00 AM"")",
        "Start", dateRange.UpperExclusive.ToString("d", CultureInfo.InvariantCulture),
        "End", dateRange.LowerInclusive.ToString("d", CultureInfo.InvariantCulture));
      return result;
    }

    /// <summary>
    /// Opens a new appointment at the view's selected date when there is one, and undated
    /// otherwise; Outlook COM failures show the error form instead of propagating.
    /// </summary>
    public void CreateNewOutlookAppointmentDialog()
    {
      try
      {
        var calDate = _staffCalendarView.GetSelectedDate();
        if (calDate.HasValue)
        {
          Appointments.CreateNewItem(calDate.Value);
        }
        else
        {
          Appointments.CreateNewItem();
        }
      }
      catch (OutlookComWrapperException e)
      {
        OutlookErrorForm.Show(this, e);
      }
    }

    public void CreateNewOutlookTasksDialog()
    {
      try
      {
        // Uses the same error handling as the appointment dialog.
        Tasks.CreateNewItem();
      }
      catch (OutlookComWrapperException e)
      {
        OutlookErrorForm.Show(this, e);
      }
    }

    #endregion

    #region Events

    private void _staffCalendarView_NewOutlookAppointmentClick(object sender, EventArgs e)
    {
      CreateNewOutlookAppointmentDialog();
    }

    private void _staffCalendarView_NewOutlookTaskClick(object sender, EventArgs e)
    {
      CreateNewOutlookTasksDialog();
    }

    /// <summary>
    /// Keys that are not in the saved collection are ignored. Otherwise the key is removed, the
    /// selection model is reloaded with the remaining keys, and RefreshStaff drops the removed
    /// staff from the table and rewrites the saved keys before the background load restarts.
    /// </summary>
    private void _staffCalendarView_StaffRemoved(object sender, StaffRemovedEventArgs eventArgs)
    {
      if (!CalendarSettings.SharedCalendarStaffKeySelectedCollection.Contains(eventArgs.StaffKey))
      {
        return;
      }

      CalendarSettings.SharedCalendarStaffKeySelectedCollection.Remove(eventArgs.StaffKey);

      var staffSelected =
        CalendarSettings.SharedCalendarStaffKeySelectedCollection
          .Cast<int>()
          .Select(key => key).ToList();
      
      _staffSelectionModel.StaffDataSet.Clear();
      _staffSelectionModel.AddStaff(staffSelected);

      RefreshStaff();
      StartBackgroundWorker();
    }

    /// <summary>
    /// Seeds the selection model with every non-deleted staff row, then shows the two-list picker.
    /// On OK the picker's choices are applied through RefreshStaff and data reloads; on cancel,
    /// pending changes to the staff table are rejected.
    /// </summary>
    private void _staffCalendarView_SelectStaffClick(object sender, EventArgs e)
    {
      _staffSelectionModel.StaffDataSet.Clear();

      // Deleted rows are skipped because reading a column of a deleted row throws.
      var staffSelected = (
        from DataRow row in _staffDataTable.Rows
        where row.RowState != DataRowState.Deleted
        select (int)row["staff_KEY"]).ToList();
      
      _staffSelectionModel.AddStaff(staffSelected);

      // The picker offers only active staff, within the same view rights used when restoring saved
      // staff.
      Expression activeOnlyOrHasShowTagFilter = Fields.StaffStatusKey == StaffStatus.Active
                                                &
                                                TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(
                                                  ServiceManager.CurrentDataService,
                                                Privileges.CSP_Data_StaffCal_View_ForSelf,
                                                Fields.StaffKey,
                                                Privileges.CSP_Data_StaffCal_View_ForOthers_MOSS,
                                                Privileges.CSP_Data_StaffCal_View_ForOthers_MOSO,
                                                Fields.OfficeKey);

      var form = new DoubleSelectionSetupForm(
        _staffSelectionModel.StaffDataSet,
              "Selected__Staff",
        1,
              StaffEntity.Instance,
              activeOnlyOrHasShowTagFilter,
              StaffEntity.StaffKeyColumnDescriptor,
              StaffEntity.StaffIdColumnDescriptor,
              StaffEntity.DescriptionColumnDescriptor,
              "selected__staff_KEY",
              "staff_KEY",
              GetContextMenuStrip(),
              false)
      {
        Size = new Size(800, 600),
        Text = StringFormatter.Format(
          Strings.CalendarScreens_SelectStaffButtonText,
          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular)
      };

      var result = form.ShowDialog(this);
      if (result == DialogResult.OK)
      {
        RefreshStaff();
        StartBackgroundWorker();
      }
      else
      {
        _staffDataTable.RejectChanges();
      }
    }

    #endregion

    /// <summary>
    /// Rebuilds the staff table to match the rows marked selected in the selection model. Selected
    /// keys are queried for id and description, keys not yet in the table are loaded in full and
    /// merged, and table rows whose key is no longer selected are deleted. Changes are then
    /// accepted on both table and data set, the Exchange map is updated, and the saved key
    /// collection is rewritten from the table.
    /// </summary>
    [CanBeNull]
    internal void RefreshStaff()
    {
      // Retrieve the staff that were selected from the StaffSelectionModel's StaffDataSet.
      const int SelectedIsTrue = 1;
      // Reads only current rows whose selected__staff_KEY equals 1; the formatter builds the
      // column reference in the filter.
      var selectedStaffDataView = new DataView(
        _staffSelectionModel.StaffDataSet.Tables["Selected__Staff"],
        string.Format(new DataSetExpressionFormatter(), @"{0:@} = {1}", "selected__staff_KEY", SelectedIsTrue),
        string.Empty,
        DataViewRowState.CurrentRows);

      var staffKeys = new List<int>();
      if (selectedStaffDataView.Count > 0)
      {
        foreach (DataRowView rowView in selectedStaffDataView)
        {
          staffKeys.Add((int)rowView["staff_KEY"]);
        }
      }

      var expression =
        Entities.Staff
          .Restrict(Fields.StaffKey.In(Expression.ToArray(staffKeys)))
          .DropAllBut(
            Fields.StaffKey, 
            Fields.StaffId, 
            Fields.Description);

      var tempDataSet = StaffEntity.Instance.GetEmpty();
      tempDataSet.EnforceConstraints = false; // When merging data from multiple data sources
      
      var staffTable = tempDataSet.Tables["Staff"];
      // This query result, not the selection view, decides which staff remain: a selected key with
      // no Staff row is neither loaded nor kept.
      staffTable.Merge(ServiceManager.CurrentDataService.QueryTable("Staff", expression));

      // Retain all staff already loaded from the cal table except those deactivated in the staff screen.
      var staffKeysToLoad = from DataRow row in staffTable.AsEnumerable()
                            where _staffDataTable.Rows.Find(row["staff_KEY"]) == null
                            select (Expression)(int)row["staff_KEY"];

      // Only keys missing from the shared table are loaded in full, so rows already loaded are not
      // fetched again. Example: a table holding {5} with selection {5, 9} loads only 9.
      var staffToLoadTable = _staffDataLoader.GetStaffDataAsTable(Fields.StaffKey.In(staffKeysToLoad.ToList()));
      if (staffToLoadTable != null)
      {
        _staffDataTable.Merge(staffToLoadTable);
        // Marks the merged rows as unchanged before the delete pass below.
        _staffDataTable.AcceptChanges();
      }

      // Table rows whose key is not in the queried selection are marked deleted; the AcceptChanges
      // after the loop removes them.
      foreach (DataRow stafftableRow in _staffDataTable.Rows)
      {
        if (staffTable.Rows.Find(stafftableRow["staff_KEY"]) == null)
        {
          stafftableRow.Delete();
        }
      }


      _staffDataTable.AcceptChanges();
      _staffSelectionModel.StaffDataSet.AcceptChanges();
      // Runs after AcceptChanges so deleted rows are already gone when their keys are read.
      RefreshStaffDataSource();
      // Rewritten from the table so the settings hold exactly the staff now shown.
      var staffKeyCollectionToSave = _staffCalendarView.CalendarSettings.SharedCalendarStaffKeySelectedCollection;
      staffKeyCollectionToSave.Clear();
      foreach (var row in _staffDataTable.AsEnumerable().Select(x => (Int32)x["staff_KEY"]))
      {
        staffKeyCollectionToSave.Add(row);
      }
    }

    /// <summary>
    /// Context menu for the picker: its entry screen is the staff setup screen and its key member
    /// is staff_KEY.
    /// </summary>
    private static OnTheFlyContextMenuStrip GetContextMenuStrip()
    {
      var menu = new OnTheFlyContextMenuStrip { CreateEntryScreenDelegate = context => new StaffSetupScreen() };
      menu.KeyMember = "staff_KEY";
      menu.OnTheFlyStrings = new StaffOnTheFlyStrings();
      // Add, edit and delete in the picker's menu each depend on the matching staff right.
      menu.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Add);
      menu.AllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Edit);
      menu.AllowDelete = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Delete);
      return menu;
    }

    #region Dispose+Generated Code

    /// <summary>
    /// Disposes this class's designer components, if any, before the base disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._staffCalendarView = new StaffCalendarView();
      this.SuspendLayout();
      // 
      // _staffCalendarView
      // 
      this._staffCalendarView.CalendarOwnerStyle = TelveTro.Practice.Presentation.View.CalendarControls.CalendarOwnerStyle.Seperate;
      this._staffCalendarView.DateType = ScheduleItemDateType.Target;
      this._staffCalendarView.Dock = System.Windows.Forms.DockStyle.Fill;
      this._staffCalendarView.Location = new System.Drawing.Point(0, 48);
      this._staffCalendarView.Name = "_staffCalendarView";
      this._staffCalendarView.ScreenSettings = null;
      this._staffCalendarView.Size = new System.Drawing.Size(632, 492);
      this._staffCalendarView.TabIndex = 2;
      this._staffCalendarView.StatusIndicatorVisible = false;
      this._staffCalendarView.SelectStaffClick += this._staffCalendarView_SelectStaffClick;
      this._staffCalendarView.NewOutlookAppointmentClick += this._staffCalendarView_NewOutlookAppointmentClick;
      this._staffCalendarView.NewOutlookTaskClick += this._staffCalendarView_NewOutlookTaskClick;
      // 
      // StaffCalendarScreen
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._staffCalendarView);
      this.Name = "StaffCalendarScreen";
      this.Controls.SetChildIndex(this._staffCalendarView, 0);
      this.ResumeLayout(false);
    }

    #endregion

    #endregion
  }
}
