/*
 * Shows schedule items in a dashboard grid, loaded in the background either for the dashboard's
 * client or for the signed-in staff member. Applying a filter stores the filter arguments and
 * calls RefreshData, which starts the limited async operation; its completion callback binds the
 * resulting DataTable and selects rows whose keys were absent from the previous load. The first
 * completed load always queues one more refresh. Grid layout initialization applies the column
 * configurations, custom-field columns, a default sort and saved grid settings. Row double-click,
 * a context menu item and the assign button each open or change items and then trigger reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Model;
using TelveTro.Common.Portlets;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Infolets;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using static TelveTro.PracticeSchema.Fields;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle;

namespace TelveTro.Practice.Infolets
{
  [Portlet]
  public class ScheduleItemsPortlet : ClientPortletBase
  {
    /// <summary>
    /// Runs ScheduleItemsAsyncOperation with an input describing the query and yields a DataTable
    /// in Output; its three callbacks below decide what the grid shows afterwards.
    /// </summary>
    private readonly LimitedAsyncOperation<ScheduleItemsAsyncOperationInput, DataTable> _limiter;
    private readonly MenuItem _scheduleMenuItem;
    /// <summary>
    /// Used as a set of the schedule item keys from the last bound load; the bool values are always
    /// false and never read. An empty set means there is nothing to compare against, so no rows get
    /// highlighted.
    /// </summary>
    private readonly IDictionary<int, bool> _previousScheduleItemKeysSet;
    /// <summary>
    /// Client key at the last load; when ClientKey differs, the stored keys belong to another
    /// client's data and highlighting is skipped.
    /// </summary>
    private int _previousClientKey;
    /// <summary>
    /// Last filter applied through the filter control; null until the first apply event, and passed
    /// into every async input.
    /// </summary>
    private ApplyFilterEventArgs _filterArgs;
    /// <summary>
    /// Key of an unbound column added in layout initialization; its cells hold only the item-type
    /// image and tooltip set per row.
    /// </summary>
    private const string IconColumnName = "_iconColumnName";
    private bool _disposed;
    private readonly MenuItem _showOptionsMenuItem;
    private readonly MenuItem _printGridMenuItem;
    /// <summary>
    /// Replaced by a fresh list on every layout initialization; the start and complete date column
    /// setups add to it, and it is then handed to the grid options control.
    /// </summary>
    private List<UltraGridColumn> _dateColumns = new List<UltraGridColumn>();

    public ScheduleItemsPortlet()
    {
      // True until the first load completes; the first RefreshData passes it into the async input.
      _firstTime = true;

      InitializeComponent();

      // Created after InitializeComponent because the print item needs the grid instance.
      _showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
      _printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);
      _scheduleMenuItem = new MenuItem();
      _scheduleMenuItem.Click += _scheduleMenuItem_Click;
      UseCustomPortletTitle = true;
      // The portlet starts with its options hidden; the intermediate true value makes the final
      // assignment a change from true to false.
      OptionsVisible = true;
      OptionsVisible = false;

      GridEffects.ApplyStandardEffect(_grid);
      GridEffects.ApplyReadOnlyEffect(_grid);
      GridEffects.ApplyMultipleRowSelectEffect(_grid);
      GridEffects.ApplyGroupByEffect(_grid.DisplayLayout);
      GridEffects.ApplyColumnChooserEffect(_grid.DisplayLayout);
      GridEffects.ApplyHashTotalEffect(_grid);
      // Closing the column chooser reloads, because RefreshData sends the keys of the currently
      // visible custom-field columns to the query; a newly shown custom-field column only gets
      // data that way.
      GridEffects.ApplyColumnChooserOnCloseEffect(_grid, RefreshData);
      _grid.DrawFilter = new NoFocusRect();

      _grid.DoubleClickRow += _grid_DoubleClickRow;

      // Seeds the comparison value so a later load for the same client can be diffed against
      // earlier keys.
      _previousClientKey = ClientKey;
      _previousScheduleItemKeysSet = new Dictionary<int, bool>();

      // The operation receives this portlet, and the callbacks are methods of this class.
      _limiter = new LimitedAsyncOperation<ScheduleItemsAsyncOperationInput, DataTable>(
        new ScheduleItemsAsyncOperation(this),
        this,
        _limiter_Completed,
        _limiter_Cancelled,
        _limiter_Failed);
    }

    private bool _firstTime;

    /// <summary>
    /// Plural glossary term for the task concept; used as the base of the pane title.
    /// </summary>
    public static string PortletName
    {
      get { return GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryGeneral_Task, null).Plural; }
    }

    /// <summary>
    /// Opens the double-clicked schedule item. Rows whose underlying DataRowView is missing, or
    /// whose key or type is null, are ignored. When the form returns a value, every schedule item
    /// portlet on the dashboard is refreshed, including this one.
    /// </summary>
    private void _grid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
    {
      var row = e.Row;

      if (row == null)
      {
        return;
      }

      // Drops any new-row highlight from the previous load before the item opens.
      _grid.Selected.Rows.Clear();

      var dataRowView = row.ListObject as DataRowView;

      if (dataRowView != null && dataRowView.Row != null 
        && !dataRowView.Row.IsNull(ScheduleItemsDataConstants.ScheduleItemKey) && !dataRowView.Row.IsNull(ScheduleItemsDataConstants.ScheduleItemTypeKey))
      {
        var openScheduleItemArgs = new OpenScheduleItemArgs
          {
            ScheduleItemType = (ScheduleItemType)dataRowView[ScheduleItemsDataConstants.ScheduleItemTypeKey],
            ScheduleItemKey = (int)dataRowView[ScheduleItemsDataConstants.ScheduleItemKey],
          };

        if (SchedulingItemForm.OpenScheduleItem(this, openScheduleItemArgs).HasValue)
        {
          Utilities.RefreshScheduleItemPortlets(Dashboard);
        }
      }
    }

    /// <summary>
    /// Hides the throbber, binds the new data and highlights new rows. After the first completion
    /// it queues RefreshData through BeginInvoke, so that load runs after this handler returns and
    /// is started with the first-time flag now false.
    /// </summary>
    private void _limiter_Completed(object sender, EventArgs e)
    {
      ThrobberVisible = false;
      _grid.DataSource = _limiter.Output;

      HighlightNewGridRows();

      if (_firstTime)
      {
        _firstTime = false;
        BeginInvoke(new MethodInvoker(RefreshData));
      }
    }

    /// <summary>
    /// Compares the freshly bound rows with the previous load. Example: the last load for client 12
    /// had keys {5, 7}; the new load for client 12 has 5, 7 and 9, so only row 9 is selected. With
    /// a different client, or an empty previous set, nothing is selected. The set is then rebuilt
    /// from the data rows of this load, so a key appearing twice in one load makes Dictionary.Add
    /// throw.
    /// </summary>
    private void HighlightNewGridRows()
    {
      _grid.Selected.Rows.Clear();

      // highlight rows with new data on non-first executions of the async operation
      if (_previousClientKey == ClientKey
        && _previousScheduleItemKeysSet.Keys.Count != 0)
      {
        foreach (var row in _grid.Rows)
        {
          var scheduleItemKey = Utilities.GetRowValue<int>(row, ScheduleItemsDataConstants.ScheduleItemKey);

          if (!_previousScheduleItemKeysSet.ContainsKey(scheduleItemKey))
            _grid.Selected.Rows.Add(row);
        }
      }

      // Rebuilt after the comparison so the next load is diffed against this one.
      _previousScheduleItemKeysSet.Clear();

      foreach (var row in _grid.Rows)
      {
        if (row.IsDataRow)
        {
          var scheduleItemKey = Utilities.GetRowValue<int>(row, ScheduleItemsDataConstants.ScheduleItemKey);
          _previousScheduleItemKeysSet.Add(scheduleItemKey, false);
        }
      }

      // Recorded last, so the client check above always compares against the load before this one.
      _previousClientKey = ClientKey;
    }

    /// <summary>
    /// Logs the failure as a warning and unbinds the grid, leaving it empty.
    /// </summary>
    private void _limiter_Failed(object sender, ThreadExceptionEventArgs e)
    {
      Logger.Warning(e.Exception);

      _grid.DataSource = null;
    }

    /// <summary>
    /// A cancelled load also leaves the grid empty, with the throbber hidden.
    /// </summary>
    private void _limiter_Cancelled(object sender, EventArgs e)
    {
      ThrobberVisible = false;
      _grid.DataSource = null;
    }

    /// <summary>
    /// Starts a background load. The assign button is hidden on client dashboards. The query gets
    /// the visible custom-field keys of the first band so only those values are fetched. A client
    /// dashboard builds the input from ClientKey and IncludeClientFamilyData; otherwise it uses the
    /// current authorization's staff key. Both inputs carry the current filter and first-time flag.
    /// </summary>
    public override void RefreshData()
    {
      base.RefreshData();

      _assignButton.Visible = !IsClientDashboard;
      UpdatePaneText();

      var customFieldKeys = _grid.DisplayLayout.Bands[0]
        .GetVisibleColumnNames()
        .VisibleCustomFieldKeys()
        .ToArray();

      _limiter.Start(ClientDashboard != null
                       ? new ScheduleItemsAsyncOperationInput(ClientKey, IncludeClientFamilyData, _filterArgs, customFieldKeys, _firstTime)
                       : new ScheduleItemsAsyncOperationInput(ServiceManager.CurrentAuthorization.StaffKey, _filterArgs, customFieldKeys, _firstTime));
    }

    /// <summary>
    /// Pane title combines the portlet name, the filter control's description and the applied
    /// filter arguments.
    /// </summary>
    private void UpdatePaneText()
    {
      Utilities.UpdatePaneText(Pane, PortletName, _filterOptionsControl.FilterDescription, _filterArgs);
    }

    /// <summary>
    /// Skipped in the designer. The context menu lists the schedule, show-options and print items
    /// and a separator, followed by the merged dashboard menu.
    /// </summary>
    protected override void OnInitialized()
    {
      if (DesignMode)
        return;

      ContextMenu = new ContextMenu(
        new[]
        {
          _scheduleMenuItem,
          _showOptionsMenuItem,
          _printGridMenuItem,
          new MenuItem("-")
        });
      ContextMenu.MergeMenu(DashboardContextMenu);
      ContextMenu.Popup += ContextMenu_Popup;

      // Filters come from the "Schedule_Item" list, with their state saved under the portlet's own
      // settings key; applying one stores its arguments and reloads.
      var loadArgs = new LoadFilterArgs
      {
        FilterListName = "Schedule_Item",
        ApplyFilterEventHandler = (sender, applyFilterArgs) =>
        {
          _filterArgs = applyFilterArgs;
          RefreshData();
        },
        FilterSettings = CreateFilterSettings("ScheduleItemsPortletFilter")
      };

      _filterOptionsControl.LoadFilter(loadArgs);

      // Loading is driven by the handler above; this call asks the filter control to raise that
      // apply event.
      _filterOptionsControl.FireRaiseApplyFilterEvent(false);
    }

    /// <summary>
    /// The schedule menu item appears only when at least one row is selected and the current
    /// authorization has the staff management actions role.
    /// </summary>
    private void ContextMenu_Popup(object sender, EventArgs e)
    {
      _scheduleMenuItem.Visible = _grid.Selected.Rows.Count > 0
                                  && ServiceManager.CurrentDataService.Authorization.Privileges.HasRole(
                                    Privileges.CSP_Actions_ManStaff);
    }

    public override bool OptionsAvailable
    {
      get { return true; }
    }

    /// <summary>
    /// Both option controls follow the portlet's options visibility together.
    /// </summary>
    protected override void OnOptionsVisibleChanged()
    {
      base.OnOptionsVisibleChanged();

      _filterOptionsControl.Visible = OptionsVisible;
      _gridOptionsControl.Visible = OptionsVisible;
    }

    /// <summary>
    /// With the schedule item management role, a header click links to the staff management screen
    /// on its schedule items tab; without it only the base action runs.
    /// </summary>
    public override void HeaderClickAction()
    {
      base.HeaderClickAction();

      if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManStaff_SchedItem))
      {
        ScreenContainerPanel.GetMyScreenContainer(this).DoLink(
          typeof(ManageStaffScreen),
          new ManageStaffLinkInfo
            {
              SelectedTab = ManageStaffScreenTab.ScheduleItems
            });
      }
    }

    /// <summary>
    /// Depends solely on whether the license enables staff management.
    /// </summary>
    public static bool IsAvailable
    {
      get { return ServiceManager.CurrentDataService.License.IsStaffManagementEnabled; }
    }

    /// <summary>
    /// Builds a new table on each read, mapping the "Staff" and "Client" dashboard kinds to their
    /// view privileges for this portlet.
    /// </summary>
    public static Hashtable ContextPrivileges
    {
      get
      {
        var privs = new Hashtable();
        privs["Staff"] = Privileges.CSP_View_StaffDash_SchItem;
        privs["Client"] = Privileges.CSP_View_ClientDash_SchItem;
        return privs;
      }
    }

    /// <summary>
    /// Builds a new list of column configurations on each read: a key, a caption setter and a setup
    /// action per column. Returns an empty sequence when the grid has no band. The setup actions
    /// capture the band's summaries and the date-column list current at the time of the read.
    /// </summary>
    [NotNull]
    public IEnumerable<ColumnConfiguration> ColumnConfigurations
    {
      get
      {
        // Copied to a local so the date setups add to the list that is current now; layout
        // initialization replaces _dateColumns before reading this property, so the dates land in
        // the new list.
        var dateColumns = _dateColumns;
        var band = _grid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault();

        if (band == null)
        {
          return Enumerable.Empty<ColumnConfiguration>();
        }

        // Hash total rows are registered in this summaries collection by each setup.
        var settings = band.Summaries;

        var glossary = GlossaryTerms.Instance;
        // Glossary terms are resolved once per read and reused in several captions.
        string clientSingular = glossary.GetGlossaryTerm(CustomTerm.GlossaryGeneral_Client).Singular;
        string activitySingular = glossary.GetGlossaryTerm(CustomTerm.GlossaryGeneral_Service).Singular;
        string engagementSingular = glossary.GetGlossaryTerm(CustomTerm.GlossaryGeneral_Problem).Singular;
        string staffSingular = glossary.GetGlossaryTerm(CustomTerm.GlossaryGeneral_Staff).Singular;
        string projectSingular = glossary.GetGlossaryTerm(CustomTerm.GlossaryGeneral_RelatedEntity).Singular;

        var configurations = new List<ColumnConfiguration>
                               {
                                 new ColumnConfiguration(
                                   IconColumnName,
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Type; },
                                   iconColumn =>
                                     {
                                       iconColumn.CellActivation = Activation.NoEdit;
                                       iconColumn.CellAppearance.ImageHAlign = HAlign.Center;
                                       iconColumn.CellAppearance.ImageVAlign = VAlign.Top;
                                       iconColumn.ButtonDisplayStyle = ButtonDisplayStyle.Always;
                                       // The icon cell holds no value, so sorting uses the
                                       // item-type key column instead.
                                       iconColumn.SortComparer = new ScheduleItemSortComparer(ScheduleItemsDataConstants.ScheduleItemTypeKey);
                                       iconColumn.Width = 35;

                                       iconColumn.AddColumnHashStringBlank(settings);
                                     }),
                                 new ColumnConfiguration(
                                   ScheduleItemsDataConstants.ScheduleItemAssignmentActiveRank,
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Rank; },
                                   column =>
                                     {
                                       column.Hidden = false;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 35;
                                       // Sorted through a comparer on the rank column rather than
                                       // by the column's own cell values.
                                       column.SortComparer = new ScheduleItemAssignmentActiveRankSortComparer(ScheduleItemsDataConstants.ScheduleItemAssignmentActiveRank);

                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 new ColumnConfiguration(
                                   "ItemDescription",
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Description; },
                                   column =>
                                     {
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;

                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 new ColumnConfiguration(
                                   "AssignedStaffList",
                                   column => { column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryGeneral_Handler).Singular; },
                                   column =>
                                     {
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 105;

                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 new ColumnConfiguration(
                                   "TrackingDescription",
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Tracking_Status; },
                                   column =>
                                     {
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 105;

                                       column.AddColumnHashStringBlank(settings);

                                       // Replaces the stored tracking text per row based on item
                                       // type. Assessments and interviews always read "Scheduled";
                                       // benefits and phone calls show their translated status
                                       // from their own status-key cells. Other types read the
                                       // tracking description key: a system key shows its
                                       // translated enum text, anything else keeps the stored
                                       // text. For example, a phone call row ignores its tracking
                                       // text and shows its status.
                                       column.SetTranslationDataFilter<string>((cell, trackingDescription) =>
                                         {
                                           var scheduleItemType = (ScheduleItemType)cell.Row.Cells[ScheduleItemsDataConstants.ScheduleItemTypeKey].Value;

                                           if (scheduleItemType == ScheduleItemType.Assessment
                                               || scheduleItemType == ScheduleItemType.Interview)
                                           {
                                             return PortletStrings.ScheduleItemsPortlet_Scheduled;
                                           }

                                           if (scheduleItemType == ScheduleItemType.Benefit)
                                           {
                                             return DesktopEnumerationExtensions.GetTranslatedDescription(
                                               Formatter.CurrentUICulture,
                                               (ScheduledBenefitStatus)cell.Row.Cells[ScheduledBenefitStatusEntity.ScheduledBenefitStatusKey].Value);
                                           }

                                           if (scheduleItemType == ScheduleItemType.PhoneCall)
                                           {
                                             return DesktopEnumerationExtensions.GetTranslatedDescription(
                                               Formatter.CurrentUICulture,
                                               (ScheduledPhoneCallStatus)cell.Row.Cells[ScheduledPhoneCallStatusEntity.ScheduledPhoneCallStatusKey].Value);
                                           }

                                           // For the remaining types the key cell is cast straight
                                           // to int, so this path expects it to hold a value.
                                           int trackingDescriptionKey = (int)cell.Row.Cells[TrackingDescriptionEntity.TrackingDescriptionKey].Value;
                                           if (trackingDescriptionKey.IsSystemDescription())
                                           {
                                             return DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, (Enumerations.TrackingDescription)trackingDescriptionKey);
                                           }

                                           return trackingDescription;
                                         });
                                     }),
                                 new ColumnConfiguration(
                                   PriorityEntity.PriorityKey,
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Priority; },
                                   column =>
                                     {
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 70;
                                       // Shown as translated priority text but ordered by the
                                       // integer values in the "PrioritySort" column.
                                       column.SortComparer = new DifferentColumnSortComparer<int>("PrioritySort");

                                       column.AddColumnHashStringBlank(settings);

                                       column.SetTranslationDataFilter<Priority>((cell, priority) => DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, priority));
                                     }),
                                 new ColumnConfiguration(
                                   "StartDateLocal",
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Target_Start; },
                                   column =>
                                     {
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 70;
                                       // Nullable date comparer for this column; adding the column
                                       // to the date list lets the grid options control act on it.
                                       column.SortComparer = new NullableDateSortComparer("StartDateLocal");
                                       dateColumns.Add(column);

                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 new ColumnConfiguration(
                                   "CompleteDateLocal",
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Target_Complete; },
                                   column =>
                                     {
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 70;
                                       column.SortComparer = new NullableDateSortComparer("CompleteDateLocal");
                                       dateColumns.Add(column);

                                       column.AddColumnHashStringBlank(settings);
                                     }),

                                 new ColumnConfiguration(
                                   ScheduleItemTypeEntity.ScheduleItemTypeKey,
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Type_Description; },
                                   column =>
                                     {
                                       // Hidden by default; shows the translated item-type name
                                       // rather than the raw key.
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;

                                       column.AddColumnHashStringBlank(settings);

                                       column.SetTranslationDataFilter<ScheduleItemType>(scheduleItemType => DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, scheduleItemType));
                                     }),
                                 
                                 new ColumnConfiguration(
                                   ScheduleItemsDataConstants.GalsaVelscription,
                                   column => { column.Header.Caption = glossary.Translate(StringFormatter.Format(PortletStrings.ScheduleItemsPortlet_GalsaVelscription, clientSingular)); },
                                   column =>
                                     {
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;

                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 new ColumnConfiguration(
                                   ScheduleItemsDataConstants.ClientId,
                                   column => { column.Header.Caption = clientSingular; },
                                   column =>
                                     {
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;

                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 
                                 new ColumnConfiguration(
                                   ScheduleItemsDataConstants.ActivityId,
                                   column => { column.Header.Caption = activitySingular; },
                                   column =>
                                     {
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;

                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 new ColumnConfiguration(
                                   ScheduleItemsDataConstants.ActivityDescription,
                                   column => { column.Header.Caption = glossary.Translate(StringFormatter.Format(PortletStrings.ScheduleItemsPortlet_activity_Description, activitySingular)); },
                                   column =>
                                     {
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;
                                       
                                       column.AddColumnHashStringBlank(settings);
                                     }),

                                 new ColumnConfiguration(
                                   ScheduleItemsDataConstants.EngagementId,
                                   column => { column.Header.Caption = engagementSingular; },
                                   column =>
                                     {
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;
                                       
                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 new ColumnConfiguration(
                                   ScheduleItemsDataConstants.EngagementDescription,
                                   column => { column.Header.Caption = glossary.Translate(StringFormatter.Format(PortletStrings.ScheduleItemsPortlet_Engagement_Description, engagementSingular)); },
                                   column =>
                                     {
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;
                                       
                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 
                                 new ColumnConfiguration(
                                   ScheduleItemsDataConstants.Note,
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Notes; },
                                   column =>
                                     {
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;
                                       
                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 
                                 new ColumnConfiguration(
                                   StaffQualificationsFilterDescription.Name,
                                   column => { column.Header.Caption = glossary.Translate(StringFormatter.Format(PortletStrings.ScheduleItemsPortlet_Staff_Qualifications, staffSingular)); },
                                   column =>
                                     {
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;
                                       
                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 
                                 new ColumnConfiguration(
                                   Complexity.Name,
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Complexity; },
                                   column =>
                                     {
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Right;
                                       column.Width = 35;

                                       // Hash total treats this column as numeric over the
                                       // complexity field rather than as blank text.
                                       column.AddColumnHashNumeric(ClientEntity.Complexity, settings);
                                     }),
                                 
                                 new ColumnConfiguration(
                                   ScheduleItemsDataConstants.RemainingHours,
                                   column => { column.Header.Caption = PortletStrings.ScheduleItemsPortlet_Remaining_Hours; },
                                   column =>
                                     {
                                       column.Hidden = false;
                                       column.CellAppearance.TextHAlign = HAlign.Right;
                                       column.Width = 35;
                                       // Uses the same comparer type as the rank column, applied
                                       // to the remaining-hours column.
                                       column.SortComparer = new ScheduleItemAssignmentActiveRankSortComparer(ScheduleItemsDataConstants.RemainingHours);

                                       column.SetColumnCalculatorHours(ScheduleItemBudgetRemainingEntryEntity.Hours);

                                       column.AddColumnHashHours(ScheduleItemBudgetRemainingEntryEntity.Hours, settings);
                                     }),
                                 
                                 new ColumnConfiguration(
                                   "ProjectOrTaskDescription",
                                   column => { column.Header.Caption = glossary.Translate(StringFormatter.Format(PortletStrings.ScheduleItemsPortlet_ProjectOrTask_ProjectDescription, projectSingular)); },
                                   column =>
                                     {
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 140;
                                       
                                       column.AddColumnHashStringBlank(settings);
                                     }),
                                 new ColumnConfiguration(
                                   "ProjectOrTaskProjectNumber",
                                   column => { column.Header.Caption = glossary.Translate(StringFormatter.Format(PortletStrings.ScheduleItemsPortlet_ProjectOrTask_ProjectNumber, projectSingular)); },
                                   column =>
                                     {
                                       column.Hidden = true;
                                       column.CellAppearance.TextHAlign = HAlign.Left;
                                       column.Width = 35;
                                       
                                       column.AddColumnHashStringBlank(settings);
                                     })
                               };
        return configurations;
      }
    }

    /// <summary>
    /// Configures the first band after data binding. Saved grid settings are dropped at the start
    /// and recreated only after columns and default sorting are in place. Custom-field definitions
    /// are read from the bound DataTable's extended properties; the loop over them below expects
    /// that list to be present.
    /// </summary>
    private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      AbandonScreenSetting("ScheduleItemsPortletGrid");
      _grid.GridSettings = null;

      var band = e.Layout.Bands[0];
      var dataTable = _grid.DataSource as DataTable;
      List<CustomFieldValueQueryReference> customFieldInfos = null;

      if (dataTable != null)
      {
        customFieldInfos = dataTable.ExtendedProperties["CustomFieldValueQueryReferences"]
                           as List<CustomFieldValueQueryReference>;
      }

      // Added only once, since layout initialization can run again on later bindings.
      if (!band.Columns.Exists(IconColumnName))
      {
        band.Columns.Add(IconColumnName);
      }

      // Fresh list assigned before ColumnConfigurations is read, so the date setups run during
      // this call fill it.
      var dateColumns = _dateColumns = new List<UltraGridColumn>();
      // Columns without a configuration are hidden. A custom-field column with a visible
      // definition gets its translated display name as caption and stays in the column chooser;
      // every other unconfigured column is excluded from the chooser.
      GridEffects.InitializeLayout(band, ColumnConfigurations, column =>
        {
          column.Hidden = true;

          CustomFieldValueColumn textColumn = CustomFieldValueQueryReference.GetColumn(column.Key, customFieldInfos);

          if (textColumn != null && !textColumn.Invisible)
          {
            column.Header.Caption = GlossaryTerms.Instance.Translate(textColumn.DisplayName);
          }
          else
          {
            column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
          }
        });

      foreach (var customFieldInfo in customFieldInfos)
      {
        GridEffects.AddMissingCustomFieldColumns(band, customFieldInfo);
      }

      // Default order: rank descending, then target start and target complete ascending, then
      // priority descending. Each later key only breaks ties in the earlier ones, and any column
      // absent from the band is skipped.
      var sortColumns = new[]
        {
          new { ColumnName = ScheduleItemsDataConstants.ScheduleItemAssignmentActiveRank, Descending = true },
          new { ColumnName = "StartDateLocal", Descending = false },
          new { ColumnName = "CompleteDateLocal", Descending = false },
          new { ColumnName = PriorityEntity.PriorityKey.ColumnName, Descending = true }
        };

      foreach (var colSort in sortColumns)
      {
        if (band.Columns.Exists(colSort.ColumnName))
        {
          band.SortedColumns.Add(band.Columns[colSort.ColumnName], colSort.Descending);
        }
      }

      // Saved user settings are recreated only now, after default columns and sorting are set.
      _grid.GridSettings = CreateGridSettings("ScheduleItemsPortletGrid");

      // Date columns are set before the grid is assigned to the options control.
      _gridOptionsControl.DateColumns = dateColumns;
      _gridOptionsControl.Grid = _grid;
    }

    /// <summary>
    /// Re-translates options, menu texts, pane title and column captions. Row initialization is
    /// then fired again so each icon tooltip picks up the new culture.
    /// </summary>
    public override void PerformTranslation()
    {
      base.PerformTranslation();

      _gridOptionsControl.PerformTranslation();
      _filterOptionsControl.PerformTranslation();

      _scheduleMenuItem.Text = StringFormatter.Format(
        PortletStrings.ScheduleItemsPortlet_Schedule_Selected_Context_Menu_Item, 
        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryGeneral_Task).Singular);
      _assignButton.Text = PortletStrings.ScheduleItemsPortlet_Assign_Next_in_Work_Queue_Menu_Item;
      Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);

      UpdatePaneText();

      _grid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault().PerformTranslation(ColumnConfigurations);
      _grid.Rows.Refresh(RefreshRow.FireInitializeRow);
    }

    /// <summary>
    /// Only data rows of the "ScheduleItemData" band get an icon; the image and tooltip come from
    /// the row's schedule item type.
    /// </summary>
    private void _grid_InitializeRow(object sender, InitializeRowEventArgs e)
    {
      var row = e.Row;

      if (row != null && row.Band != null && row.Band.Key == "ScheduleItemData")
      {
        var dataRowView = row.ListObject as DataRowView;

        if (dataRowView != null)
        {
          var cell = row.Cells[IconColumnName];
          var scheduleItemType = (ScheduleItemType)dataRowView[ScheduleItemsDataConstants.ScheduleItemTypeKey];
          cell.Appearance.Image = ScheduleItemIcons.GetScheduleItemTypeImage(scheduleItemType);
          cell.ToolTipText = DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, scheduleItemType);
        }
      }
    }

    /// <summary>
    /// Pulls the current staff member's work queue and, when it has rows, assigns the first row's
    /// item to that staff member. An empty queue shows an information message and stops. A failed
    /// assignment shows its message, or a generic one when none is returned. The dashboard's
    /// schedule item portlets are refreshed after any assignment attempt.
    /// </summary>
    private void _assignButton_Click(object sender, EventArgs e)
    {
      var dt = WorkQueueData.Get(ServiceManager.CurrentDataService, ServiceManager.CurrentAuthorization.StaffKey, null, true);
      
      if (dt.Rows.Count == 0)
      {
        MessageBox.Show(
          StringFormatter.Format(
            PortletStrings.ScheduleItemsPortlet_Work_Queue_Empty_Error,
            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.GlossaryGeneral_Task).Singular),
          BrandManager.GetProductName(Formatter.CurrentUICulture), 
          MessageBoxButtons.OK, 
          MessageBoxIcon.Information);
        return;
      }

      var dataRow = dt.Rows[0];
      var scheduleItemKey = (int)dataRow["ScheduleItemKey"];
      var assignResult = WorkQueueData.Assign(ServiceManager.CurrentDataService, ServiceManager.CurrentAuthorization.StaffKey, scheduleItemKey);

      if (!assignResult.Item1)
      {
        MessageBox.Show(
          StringFormatter.Format(
            PortletStrings.ScheduleItemsPortlet_Could_not_assign_next_item_error, 
            assignResult.Item2 ?? PortletStrings.ScheduleItemsPortlet_Unspecified_error), 
          BrandManager.GetProductName(Formatter.CurrentUICulture), 
          MessageBoxButtons.OK, 
          MessageBoxIcon.Warning);
      }

      Utilities.RefreshScheduleItemPortlets(Dashboard);
    }

    /// <summary>
    /// Collects the keys of all selected rows and opens the on-the-fly staff management form for
    /// them.
    /// </summary>
    private void _scheduleMenuItem_Click(object sender, EventArgs e)
    {
      var scheduleItemKeys = _grid.Selected.Rows.Cast<UltraGridRow>().Select(gridRow => Utilities.GetRowValue<int>(gridRow, ScheduleItemsDataConstants.ScheduleItemKey)).ToList();

      if (scheduleItemKeys.Count > 0)
      {
        ScheduleItemsManageStaffOnTheFlyForm.ShowForm(FindForm(), ServiceManager.CurrentDataService, scheduleItemKeys, true);

        // Not going to incrementally refresh the individual grid rows, since they may no longer belong on the screen at all after updating.
        RefreshData();
      }
    }

    /// <summary>
    /// Repeat calls return immediately. Owned components and the async limiter are released only on
    /// an explicit dispose, and only then is the flag set; the base class is called on every other
    /// pass.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (_disposed)
      {
        return;
      }

      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }

        _limiter.Dispose();

        _disposed = true;
      }

      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Lays out a single-column table: grid options in row 0, filter in row 1, the grid filling the
    /// 100% row 2, and the assign button in row 3. Layout and row initialization handlers are wired
    /// to the grid here.
    /// </summary>
    private void InitializeComponent()
    {
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
      this._assignButton = new System.Windows.Forms.Button();
      this._filterOptionsControl = new TelveTro.Common.Controls.Filters.FilterSingleLine();
      this._gridOptionsControl = new TelveTro.Practice.Infolets.GridOptionsControl();
      this._tableLayoutPanelScheduleItemsPortlet = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
      this._tableLayoutPanelScheduleItemsPortlet.SuspendLayout();
      this.SuspendLayout();
      // 
      // _grid
      // 
      appearance1.BackColor = System.Drawing.SystemColors.Control;
      this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
      appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
      this._grid.DisplayLayout.Override.RowAppearance = appearance2;
      this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
      this._grid.Location = new System.Drawing.Point(0, 97);
      this._grid.Margin = new System.Windows.Forms.Padding(0);
      this._grid.Name = "_grid";
      this._grid.Size = new System.Drawing.Size(729, 839);
      this._grid.TabIndex = 1;
      this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
      this._grid.InitializeRow += _grid_InitializeRow;
      // 
      // _assignButton
      // 
      this._assignButton.AutoSize = true;
      this._assignButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._assignButton.Location = new System.Drawing.Point(0, 939);
      this._assignButton.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
      this._assignButton.MinimumSize = new System.Drawing.Size(154, 23);
      this._assignButton.Name = "_assignButton";
      this._assignButton.Size = new System.Drawing.Size(154, 23);
      this._assignButton.TabIndex = 0;
      this._assignButton.UseVisualStyleBackColor = true;
      this._assignButton.Click += new System.EventHandler(this._assignButton_Click);
      // 
      // _filterOptionsControl
      // 
      this._filterOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._filterOptionsControl.Location = new System.Drawing.Point(0, 47);
      this._filterOptionsControl.Margin = new System.Windows.Forms.Padding(0);
      this._filterOptionsControl.Name = "_filterOptionsControl";
      this._filterOptionsControl.Size = new System.Drawing.Size(729, 50);
      this._filterOptionsControl.TabIndex = 3;
      // 
      // _gridOptionsControl
      // 
      this._gridOptionsControl.AutoSize = true;
      this._gridOptionsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this._gridOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._gridOptionsControl.Location = new System.Drawing.Point(0, 0);
      this._gridOptionsControl.Margin = new System.Windows.Forms.Padding(0);
      this._gridOptionsControl.Name = "_gridOptionsControl";
      this._gridOptionsControl.ShowOutlookDatesCheckBox = true;
      this._gridOptionsControl.Size = new System.Drawing.Size(729, 47);
      this._gridOptionsControl.TabIndex = 2;
      // 
      // _tableLayoutPanelScheduleItemsPortlet
      // 
      this._tableLayoutPanelScheduleItemsPortlet.ColumnCount = 1;
      this._tableLayoutPanelScheduleItemsPortlet.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._tableLayoutPanelScheduleItemsPortlet.Controls.Add(this._gridOptionsControl, 0, 0);
      this._tableLayoutPanelScheduleItemsPortlet.Controls.Add(this._filterOptionsControl, 0, 1);
      this._tableLayoutPanelScheduleItemsPortlet.Controls.Add(this._assignButton, 0, 3);
      this._tableLayoutPanelScheduleItemsPortlet.Controls.Add(this._grid, 0, 2);
      this._tableLayoutPanelScheduleItemsPortlet.Dock = System.Windows.Forms.DockStyle.Fill;
      this._tableLayoutPanelScheduleItemsPortlet.Location = new System.Drawing.Point(0, 0);
      this._tableLayoutPanelScheduleItemsPortlet.Name = "_tableLayoutPanelScheduleItemsPortlet";
      this._tableLayoutPanelScheduleItemsPortlet.RowCount = 4;
      this._tableLayoutPanelScheduleItemsPortlet.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._tableLayoutPanelScheduleItemsPortlet.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._tableLayoutPanelScheduleItemsPortlet.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._tableLayoutPanelScheduleItemsPortlet.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._tableLayoutPanelScheduleItemsPortlet.Size = new System.Drawing.Size(729, 965);
      this._tableLayoutPanelScheduleItemsPortlet.TabIndex = 0;
      // 
      // ScheduleItemsPortlet
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.Controls.Add(this._tableLayoutPanelScheduleItemsPortlet);
      this.Name = "ScheduleItemsPortlet";
      this.Size = new System.Drawing.Size(729, 965);
      this.Controls.SetChildIndex(this._tableLayoutPanelScheduleItemsPortlet, 0);
      ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
      this._tableLayoutPanelScheduleItemsPortlet.ResumeLayout(false);
      this._tableLayoutPanelScheduleItemsPortlet.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Never created in InitializeComponent, which is why Dispose checks it for null.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;
    private System.Windows.Forms.Button _assignButton;
    private TelveTro.Common.Controls.Filters.FilterSingleLine _filterOptionsControl;
    private GridOptionsControl _gridOptionsControl;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelScheduleItemsPortlet;
  }
}
