/*
 * Resolves the client row at the binding manager's current position and derives the current keys,
 * the edit, delete and merge permissions, and the per-tab error state from it.
 * ClientPositionChanged rebinds the dependent controls (contact, custom values, projects, links,
 * engagements, referral fields) whenever that row changes. RefreshItemData reloads the facade for
 * one client key and resets the history tab and the TIN tags. Data sharing and client notes both
 * write path groups into the shared DatasharingApplication.Instance before using them.
 * Right-clicks in the search results adjust grid selection before a context menu can act on it.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Integration.Digita;
using TelveTro.Practice.Presentation.Setup.DeleteDetails;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using ClientNoteManagement.Forms;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using DatasharingApplication = TelveTro.Common.Datasharing.DatasharingApplication;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
  public partial class ClientSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
  {
    /// <summary>
    /// Null when the binding manager is missing or Position is -1, meaning the list has no current
    /// item; every Current* property and most methods below read the client through this.
    /// </summary>
    [CanBeNull]
    private System.Data.DataRowView CurrentClientDataRowView
    {
      get
      {
        if (_clientBindingManager == null || _clientBindingManager.Position == -1)
        {
          return null;
        }

        return (System.Data.DataRowView)_clientBindingManager.Current;
      }
    }

    /// <summary>
    /// Starts from global roles, then narrows each one by office rights for the current row's
    /// office_KEY. With no current row, the global values are used unchanged. For example, a user
    /// with Client_Main_Edit but no office rights for the row's office loses client edit, and
    /// project edit then depends on the per-engagement scan.
    /// </summary>
    private void UpdateAllow(AuthorizationToken authorizationToken)
    {
      PrivilegesBase privileges = authorizationToken.Privileges;
      AllowAdd = privileges.HasRole(Privileges.CSP_Data_Client_Add);
      AllowDelete = privileges.HasRole(Privileges.CSP_Data_GalsaVellete);
      bool allowEditClient = privileges.HasRole(Privileges.CSP_Data_Client_Main_Edit) ||
                             privileges.HasRole(Privileges.CSP_Data_Contact_Client_Edit) ||
                             privileges.HasRole(Privileges.CSP_Data_Client_Engagement_Edit) ||
                             privileges.HasRole(Privileges.CSP_Data_Client_Billing_Edit) ||
                             privileges.HasRole(Privileges.CSP_Data_Client_Links_Edit) ||
                             privileges.HasRole(Privileges.CSP_Data_Client_CustFields_Edit) ||
                             privileges.HasRole(Privileges.CSP_Data_Client_Memo_Edit);
      bool allowEditProjects = privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Add) ||
                               privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Edit) ||
                               privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Delete) ||
                               privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Add) ||
                               privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit) ||
                               privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Delete);
      bool allowMerge = privileges.HasRole(Privileges.CSP_Data_Client_Merge);

      DataRowView currentClientDataRowView = CurrentClientDataRowView;
      if (currentClientDataRowView != null)
      {
        // A DBNull office key becomes null here and is handed lazily to HasOfficeRights through
        // the lambdas below.
        int? officeKey = currentClientDataRowView["office_KEY"] as int?;

        //assign a temp allowedit to account for office & offive group security
        bool officeClientEdit = allowEditClient && Staff.HasOfficeRights(authorizationToken, Privileges.CSP_Data_Client_Edit_MOSS,
                                  Privileges.CSP_Data_Client_Edit_MOSO,
                                  () => officeKey);
        bool officeGalsaVellete = AllowDelete && Staff.HasOfficeRights(authorizationToken, Privileges.CSP_Data_GalsaVellete_MOSS,
                                  Privileges.CSP_Data_GalsaVellete_MOSO,
                                  () => officeKey);

        // The per-engagement scan runs only when office-level client edit fails; if client edit
        // succeeds, project edit keeps its global value.
        if (!officeClientEdit && allowEditProjects)
        {
          allowEditProjects = HasAnyProjectTaskPrivileges(authorizationToken, currentClientDataRowView);
        }

        bool officeClientMerge = allowMerge &&
                                 Staff.HasOfficeRights(authorizationToken, Privileges.CSP_Data_Client_Merge_MOSS,
                                   Privileges.CSP_Data_Client_Merge_MOSO,
                                   () => officeKey);

        allowEditClient = officeClientEdit;
        AllowDelete = officeGalsaVellete;
        allowMerge = officeClientMerge;
      }
      // Editing stays allowed if either client or project rights survive, but copy items follow
      // client edit alone and merge items follow merge alone.
      AllowEdit = allowEditClient || allowEditProjects;

      foreach (MenuItem item in _copyMenuItems)
      {
        item.Visible = allowEditClient;
      }

      foreach (MenuItem item in _mergeMenuItems)
      {
        item.Visible = allowMerge;
      }
    }

    /// <summary>
    /// Walks the client's engagements through FK_Engagement__Client and returns true at the first
    /// engagement whose office grants a usable right. Project add counts for any engagement;
    /// project edit, project delete and task add count only if the engagement has projects; task
    /// edit and task delete count only if one of those projects has tasks. It returns false when
    /// there are no engagements.
    /// </summary>
    private static bool HasAnyProjectTaskPrivileges(AuthorizationToken authorizationToken,
                                                    DataRowView clientRowView)
    {
      DataRow[] engagementRows = clientRowView.Row.GetChildRows("FK_Engagement__Client");
      foreach (DataRow engagementRow in engagementRows)
      {
        // Every check for this engagement uses its own office, not the client's office.
        int? engagementOfficeKey = engagementRow[(string)EngagementEntity.OfficeKey] as int?;
        if (Staff.HasOfficeRights(authorizationToken, Privileges.CSP_Data_SchItem_Project_Add_MOSS, Privileges.CSP_Data_SchItem_Project_Add_MOSO,
                                  () => engagementOfficeKey))
        {
          return true;
        }

        // The Project table is looked up by name in the row's DataSet; if it is absent, only the
        // project-add check applies.
        var projectTable = engagementRow.Table.DataSet.Tables["Project"];
        if (projectTable != null)
        {
          // Builds a DataTable.Select filter matching Project rows on this engagement's key value.
          string queryProject = string.Format(
            new DataSetExpressionFormatter(),
            "{0:@} = {1}",
            ProjectEntity.EngagementKey,
            engagementRow[(string)EngagementEntity.EngagementKey]);

          DataRow[] projects = projectTable.Select(queryProject);

          if (projects.Length > 0)
            if (Staff.HasOfficeRights(authorizationToken, Privileges.CSP_Data_SchItem_Project_Edit_MOSS,
                                      Privileges.CSP_Data_SchItem_Project_Edit_MOSO,
                                      () => engagementOfficeKey) ||
                Staff.HasOfficeRights(authorizationToken, Privileges.CSP_Data_SchItem_Project_Delete_MOSS,
                                      Privileges.CSP_Data_SchItem_Project_Delete_MOSO,
                                      () => engagementOfficeKey) ||
                Staff.HasOfficeRights(authorizationToken, Privileges.CSP_Data_SchItem_Project_Tasks_Add_MOSS,
                                      Privileges.CSP_Data_SchItem_Project_Tasks_Add_MOSO,
                                      () => engagementOfficeKey))
            {
              return true;
            }

          // The rights checked here depend only on the engagement's office, so the first project
          // with tasks decides: true if the rights are held, otherwise the scan moves on.
          foreach (DataRow project in projects)
          {
            DataRow[] tasks = project.GetChildRows("FK_Task__Project");
            if (tasks.Length > 0)
            {
              if (!(Staff.HasOfficeRights(authorizationToken, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS,
                                          Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO,
                                          () => engagementOfficeKey) ||
                    Staff.HasOfficeRights(authorizationToken, Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSS,
                                          Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSO,
                                          () => engagementOfficeKey)))
                continue;
              return true;
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Null when there is no current row or client_KEY is DBNull; otherwise the boxed int is
    /// unboxed.
    /// </summary>
    public int? CurrentClientKey
    {
      get
      {
        return CurrentClientDataRowView == null || CurrentClientDataRowView.Row.IsNull("client_KEY")
                 ? (int?)null
                 : (int)CurrentClientDataRowView.Row["client_KEY"];
      }
    }

    /// <summary>
    /// Same null rules as CurrentClientKey, applied to client_id.
    /// </summary>
    public String CurrentClientId
    {
      get
      {
        return CurrentClientDataRowView == null || CurrentClientDataRowView.Row.IsNull("client_id")
                 ? null
                 : CurrentClientDataRowView.Row.Field<String>("client_id");
      }
    }

    /// <summary>
    /// Same null rules, applied to the contact_KEY stored on the client row.
    /// </summary>
    public int? CurrentContactKey
    {
      get
      {
        return CurrentClientDataRowView == null || CurrentClientDataRowView.Row.IsNull("contact_KEY")
                 ? (int?)null
                 : (int)CurrentClientDataRowView.Row["contact_KEY"];
      }
    }

    /// <summary>
    /// The row is assigned before Initialize so the contact control is set up for the newly
    /// positioned client.
    /// </summary>
    private void PositionContactData()
    {
      _clientSetupContactSetupControl.ClientRow = CurrentClientDataRowView;
      _clientSetupContactSetupControl.Initialize();
    }

    /// <summary>
    /// Tabs hosting child controls with their own error state ask those controls; the project tab
    /// checks five facade tables for row errors; any other tab falls back to the error provider's
    /// scan of its controls.
    /// </summary>
    private bool CheckTabPageForErrors(Control tabPage)
    {
      if (tabPage == _contactInfoTabPage)
      {
        return _clientSetupContactSetupControl.HasErrors;
      }

      if (tabPage == _engagementsTabPage)
      {
        return _engagementSetupControl.HasErrors;
      }

      if (tabPage == _projectTabPage)
      {
        return _clientSetupFacade.Tables["Project"].HasErrors ||
               _clientSetupFacade.Tables["Project_Extension"].HasErrors ||
               _clientSetupFacade.Tables["Task"].HasErrors ||
               _clientSetupFacade.Tables["Schedule_Item"].HasErrors ||
               _clientSetupFacade.Tables["Schedule_Item_Assignment"].HasErrors;
      }

      if (tabPage == _linksTabPage)
      {
        return _linksControl.HasErrors;
      }

      if (tabPage == _customFieldsTabPage)
      {
        return _customValueGrid.HasErrors;
      }

      return _clientErrorProvider.CheckForErrors(tabPage);
    }

    /// <summary>
    /// Keeps the current tab if it has errors; otherwise selects the first other tab with errors,
    /// in TabPages order, and stays put if none has errors. If the contact tab ends up selected,
    /// the contact control is asked to pick the contact that has errors.
    /// </summary>
    private void SetTabPageToTabWithErrors()
    {
      if (!CheckTabPageForErrors(_clientTabControl.SelectedTab))
      {
        foreach (TabPage myTabPage in _clientTabControl.TabPages)
        {
          if ((myTabPage != _clientTabControl.SelectedTab) && CheckTabPageForErrors(myTabPage))
          {
            _clientTabControl.SelectedTab = myTabPage;
            myTabPage.Focus();
            break;
          }
        }
      }

      if (_clientTabControl.SelectedTab == _contactInfoTabPage)
      {
        _clientSetupContactSetupControl.SelectContactWithErrors();
      }
    }

    /// <summary>
    /// Does nothing when Digita integration is enabled, when no item is being added, or when there
    /// is no current row.
    /// </summary>
    private void AutoFillContact()
    {
      if (ServiceManager.IsDigita && ServiceManager.DigitaServices.GetInstance<IDigitaClient>().IntegrationEnabled)
      {
        return;
      }

      DataRowView view = CurrentClientDataRowView;
      if (AddingItem && view != null)
      {
        // Builds "first last", inserting the space only when both parts exist, and falls back to
        // the name1 text when both are empty. First "Ann" with an empty last name gives "Ann".
        var builder = new StringBuilder();
        if (_individualFirstUltraTextEditor.Text.Length > 0)
        {
          builder.Append(_individualFirstUltraTextEditor.Text);
        }
        if (_individualLastUltraTextEditor.Text.Length > 0)
        {
          if (builder.Length > 0)
          {
            builder.Append(" ");
          }
          builder.Append(_individualLastUltraTextEditor.Text);
        }
        if (builder.Length <= 0)
        {
          builder.Append(_name1UltraTextEditor.Text);
        }

        string query = string.Format(
          new DataSetExpressionFormatter(),
          "{0:@} = {1}",
          "contact_KEY",
          view["contact_KEY"]);
        // The contact is found by the client row's contact_KEY; if no Contact row matches, nothing
        // is written.
        DataRow[] rows = _clientSetupFacade.Tables["Contact"].Select(query);

        if (rows.Length != 0)
        {
          DataRow row = rows[0];
          bool userChangedName = _clientSetupContactSetupControl.UserChangedName;
          bool userChangedFileAs = _clientSetupContactSetupControl.UserChangedFileAs;

          // Manual edits made in the contact control win: name and file_as are overwritten only
          // while the user has not changed them.
          if (builder.Length > 0 && !userChangedName)
          {
            row["name"] = builder.ToString();
          }
          if (_sortUltraTextEditor.Text.Length > 0 && !userChangedFileAs)
          {
            // File-as text is cut to the Contact file_as column's precision so the row stays
            // within its declared length.
            row["file_as"] =
              StringTools.Truncate(_sortUltraTextEditor.Text, ContactEntity.FileAsColumnDescriptor.Precision);
          }
        }
      }
    }

    /// <summary>
    /// Returns early without a current row, a non-empty client_id or a TIN that DatasharingService
    /// accepts as valid.
    /// </summary>
    private void PerformDataSharing(bool newClient)
    {
      DataRowView view = CurrentClientDataRowView;
      if (view == null)
      {
        return;
      }

      string clientId = view["client_id"] as string;
      string federalTin = view["federal_tin"] as string;

      if (string.IsNullOrEmpty(clientId) || !DatasharingService.IsValidTin(federalTin))
      {
        return;
      }

      Cursor = Cursors.WaitCursor;
      // These casts expect non-null key and name columns once the earlier checks have passed.
      int clientKey = (int)view["client_KEY"];
      int contactKey = (int)view["contact_KEY"];
      string name1 = (string)view["name_1"];

      // Path groups are reloaded from the data service into the shared singleton, replacing
      // whatever the notes control set there, and then each group is synced with the same client
      // values.
      DatasharingApplication.Instance.PathGroups = PracticeDatasharingService.GetPaths(ServiceManager.CurrentDataService);
      foreach (var pathGroup in DatasharingApplication.Instance.PathGroups)
      {
        new DatasharingSync(_clientSetupFacade, newClient).Sync(pathGroup, clientKey,
                                                                contactKey, clientId, name1, federalTin);
      }

      // The contact control is refreshed after the syncs so it shows anything they wrote into the
      // facade.
      _clientSetupContactSetupControl.RefreshData();
      Cursor = Cursors.Default;
    }

    /// <summary>
    /// The enabled flag gates add and delete only; edit needs just an active row and view
    /// permission. With no active row, only add-project can be on.
    /// </summary>
    private void UpdateProjectButtons(bool enabled)
    {
      bool enableAdd = enabled && _projectGrid.HasAddProjectPermission;
      bool enableEdit = false;
      bool enableDelete = false;

      if (_projectGrid.ActiveRow != null)
      {
        enableEdit = _projectGrid.HasViewPermission;
        // Band 0 holds project rows; a row in a child band switches add and delete to the task
        // permissions.
        if (_projectGrid.ActiveRow.Band.Index == 0)
        {
          enableDelete = enabled && _projectGrid.HasDeleteProjectPermission;
        }
        else
        {
          enableAdd = enabled && _projectGrid.HasAddTaskPermission;
          enableDelete = enabled && _projectGrid.HasDeleteTaskPermission;
        }
      }

      _addProjectButton.Enabled = enableAdd;
      _editProjectButton.Enabled = enableEdit;
      _deleteProjectButton.Enabled = enableDelete;
    }

    /// <summary>
    /// Binds only once, while DataSource is still null. Sharing this control's BindingContext and
    /// using the relation path lets the engagement control follow the current client's child rows,
    /// and DataSource is set last, after the member is defined.
    /// </summary>
    private void BindEngagement()
    {
      if (_engagementSetupControl.DataSource == null)
      {
        _engagementSetupControl.BindingContext = BindingContext;
        _engagementSetupControl.EngagementMember = "Client.FK_Engagement__Client";
        _engagementSetupControl.DataSource = _clientSetupFacade;
      }
    }

    private void InitializeProjectGrid()
    {
      // Grid layout settings are stored under a key derived from the parent control's name.
      _projectGrid.GridSettingsKey = Parent.Name + ".Project.1";
      _projectGrid.SetDataBinding(_clientSetupFacade);
      _projectGrid.Save += ProjectGridSave;
      // Project saves and task saves go to the same handler.
      _projectGrid.TaskSave += ProjectGridSave;
    }

    private void ClientPositionChanged()
    {
      // The changing flag is cleared first, and tab visibility is updated even when there is no
      // current row.
      _clientPositionChanging = false;
      DataRowView clientView = CurrentClientDataRowView;

      UpdateTabsVisibility(clientView);

      if (clientView != null)
      {
        // A new (Added) row filters offices by the add-other-office privilege; an existing row
        // uses the edit-other-office privilege.
        if (clientView.Row.RowState == DataRowState.Added)
        {
          _officeSearchTextBox.FilterByOtherOfficeSecurityPrivilege = Privileges.CSP_Data_Client_Add_MOSO;
        }
        else
        {
          _officeSearchTextBox.FilterByOtherOfficeSecurityPrivilege = Privileges.CSP_Data_Client_Edit_MOSO;
        }

        PositionContactData();
        ReferralTypeChanged(_enterButton.Enabled);
        object primaryKey = clientView["client_KEY"];
        // Key-dependent bindings run only when client_KEY holds an int, so a DBNull key skips
        // them.
        if (primaryKey is int)
        {
          _customValueGrid.SetDataBinding(_clientSetupFacade, "Client", (int)primaryKey);
          // The project grid is repositioned only after it has been bound, which
          // InitializeProjectGrid does.
          if (_projectGrid.DataSource != null)
          {
            _projectGrid.ClientKey = primaryKey;
            _projectGrid.ActivateFirstRow();
          }

          _linksControl.SetDataSource(_clientSetupFacade, (int?)primaryKey);
          BindEngagement();
        }
      }
    }

    /// <summary>
    /// Rebuilds the notes control inside Begin/EndUpdate to suppress redraw; finally makes sure
    /// EndUpdate runs even if loading throws. The client_KEY cast needs a current row with a key.
    /// </summary>
    private void ResetAndInitializeClientNoteControl()
    {
      try
      {
        WinAPI.BeginUpdate(this);
        if (_clientNoteControl != null)
        {
          _clientNoteControl.Dispose();
          _clientNoteControl = null;
        }

        var clientName = CurrentClientDataRowView["description"] as string;
        var clientId = CurrentClientDataRowView["client_id"] as string;
        var clientTin = CurrentClientDataRowView["federal_tin"] as string;
        var clientKey = (int)CurrentClientDataRowView["client_KEY"];

        // Notes use only the one resolved path group, written into the shared singleton as both
        // the list and the current group.
        var pathGroup = _datasharingPathGroupControl.ResolvePathGroup();
        DatasharingApplication.Instance.PathGroups = new List<IPathGroup> { pathGroup };
        DatasharingApplication.Instance.CurrentPathGroup = pathGroup;

        _clientNoteControl = ClientNoteControlUtilities.CreateClientNoteControl();
        _clientNoteControl.Tag = clientKey;
        _memoPanel.Controls.Add(_clientNoteControl);
        // Index 0 puts the new control first in the memo panel's z-order.
        _memoPanel.Controls.SetChildIndex(_clientNoteControl, 0);

        // Item1 holds the client note and Item2 the office note.
        var notes = ClientNoteControlUtilities.GetClientNotes(ServiceManager.CurrentDataService, clientKey);
        var clientNote = notes.Item1;
        var officeNote = notes.Item2;

        // If loading fails, the new control is disposed and the field is left null, so later code
        // must handle a missing notes control.
        if (!ClientNoteControlUtilities.LoadClient(
          _clientNoteControl, 
          _clientNotesReadOnly, 
          ServiceManager.CurrentDataService, 
          pathGroup, 
          clientId, 
          clientName, 
          clientTin, 
          clientNote, 
          officeNote))
        {
          _clientNoteControl.Dispose();
          _clientNoteControl = null;
        } 
      }
      finally
      {
        WinAPI.EndUpdate(this);
      }
    }

    private void SetPrincipalClientDropDownFilter(int? clientKey)
    {
      _principalClientSearchTextBox.FilterAvailableParentsForClientKey = clientKey;
    }

    /// <summary>
    /// Sets the principal-client filter, loads the facade (preserveChanges is passed straight to
    /// Load), then clears history so LoadHistoryTab builds a fresh context.
    /// </summary>
    private void RefreshItemData(int primaryKey, bool preserveChanges)
    {
      SetPrincipalClientDropDownFilter(primaryKey);
      _clientSetupFacade.Load(primaryKey, preserveChanges);

      ClearHistoryTab();
      LoadHistoryTab(primaryKey);
      // BeginInvoke defers bill-to initialization until queued messages run, after this method
      // returns.
      BeginInvoke(new InitializeBillToClientCheckEditorDelegate(InitializeBillToClientCheckEditor));


      // The freshly loaded Client row's TINs are kept in the textbox Tags; if no row matches the
      // key, both Tags become empty strings.
      var foundRows = _clientSetupFacade.Tables["Client"]
              .Select(
              string.Format(
                  new DataSetExpressionFormatter(),
                  "{0:@} = {1}",
                  "client_KEY",
                  primaryKey));           
  

      if (foundRows.Length > 0)
      {
          _einSsnFormattedTextBox.Tag = foundRows[0]["federal_tin"];
          _spouseSsnFormattedTextBox.Tag = foundRows[0]["spouse_federal_tin"];
      }
      else
      {
          _einSsnFormattedTextBox.Tag = String.Empty;
          _spouseSsnFormattedTextBox.Tag = String.Empty;
      }
    }

    /// <summary>
    /// History loads only while its tab is selected and no context exists yet, so an unselected tab
    /// stays empty until it is selected.
    /// </summary>
    private void LoadHistoryTab(int primaryKey)
    {
      var selectedTab = GetSelectedTab();
      if (selectedTab == ClientSetupControlTab.History &&
          _historyGridControl.HistoryContext == null)
      {
          var historyContext = new HistoryContext(ServiceManager.CurrentDataService);
          ClientEntity.Instance.GetHistory(historyContext, Fields.ClientKey == primaryKey, null);
          _historyGridControl.HistoryContext = historyContext;
      }
    }

    private void ClearHistoryTab()
    {
      _historyGridControl.HistoryContext = null;
    }

    /// <summary>
    /// Shows at most one referred-by editor, the one matching the dropdown's referral type, and
    /// binds the panel's Text to that type's Client column. A non-int value means Unspecified, so
    /// every editor is hidden and read-only; enabled=false also makes the visible one read-only,
    /// and TabStop follows ReadOnly.
    /// </summary>
    private void ReferralTypeChanged(Boolean enabled)
    {
      ReferralType referralType = ReferralType.Unspecified;
      bool validReferralType = _referralTypeDropDownList.Value is int;
      if (validReferralType)
      {
        referralType = (ReferralType)(int)_referralTypeDropDownList.Value;
      }
      bool readOnly = !validReferralType || !enabled;

      // Bindings are cleared first because WinForms rejects a second binding to the same Text
      // property.
      _refferedByPanel.DataBindings.Clear();

      // For example, a value of (int)ReferralType.Staff with enabled true leaves only the staff
      // box visible and editable, bound to Client.ReferredByStaffKey.
      _referredByClientSearchTextBox.Visible = referralType == ReferralType.Client;
      _referredByClientSearchTextBox.ReadOnly = readOnly || !_referredByClientSearchTextBox.Visible;
      _referredByClientSearchTextBox.TabStop = !_referredByClientSearchTextBox.ReadOnly;
      if (_referredByClientSearchTextBox.Visible)
      {
        _refferedByPanel.DataBindings.Add("Text", _clientSetupFacade,
          StringFormatter.Format("{0}.{1}", TableNames.Client, ClientEntity.ReferredByClientKey));
      }

      _referredByContactSearchTextBox.Visible = referralType == ReferralType.Contact;
      _referredByContactSearchTextBox.ReadOnly = readOnly || !_referredByContactSearchTextBox.Visible;
      _referredByContactSearchTextBox.TabStop = !_referredByContactSearchTextBox.ReadOnly;
      if (_referredByContactSearchTextBox.Visible)
      {
        _refferedByPanel.DataBindings.Add("Text", _clientSetupFacade,
          StringFormatter.Format("{0}.{1}", TableNames.Client, ClientEntity.ReferredByContactKey));
      }

      _referredByReferralSourceDropDownList.Visible = referralType == ReferralType.ReferralSource;
      _referredByReferralSourceDropDownList.ReadOnly = readOnly || !_referredByReferralSourceDropDownList.Visible;
      _referredByReferralSourceDropDownList.TabStop = !_referredByReferralSourceDropDownList.ReadOnly;
      if (_referredByReferralSourceDropDownList.Visible)
      {
        _refferedByPanel.DataBindings.Add("Text", _clientSetupFacade,
          StringFormatter.Format("{0}.{1}", TableNames.Client, ClientEntity.ReferredByReferralSourceKey));
      }

      _referredByStaffSearchTextBox.Visible = referralType == ReferralType.Staff;
      _referredByStaffSearchTextBox.ReadOnly = readOnly || !_referredByStaffSearchTextBox.Visible;
      _referredByStaffSearchTextBox.TabStop = !_referredByStaffSearchTextBox.ReadOnly;
      if (_referredByStaffSearchTextBox.Visible)
      {
        _refferedByPanel.DataBindings.Add("Text", _clientSetupFacade,
          StringFormatter.Format("{0}.{1}", TableNames.Client, ClientEntity.ReferredByStaffKey));
      }
    }

    /// <summary>
    /// Keeps the project grid's locked engagements in step with the engagement control's set.
    /// </summary>
    private void _engagementSetupControl_LockedEngagementsChanged(object sender, EventArgs e)
    {
      _projectGrid.SetLockedEngagements(_engagementSetupControl.LockedEngagements);
    }

    /// <summary>
    /// Cancels the delete when the historical-data check for the current client_KEY returns false;
    /// otherwise the base class decides. The form is used as the owner window, or this control when
    /// it is not on a form.
    /// </summary>
    protected override bool OnBeforeDelete()
    {
      IWin32Window parentForm = FindForm();
      if (!HistoricalDataExtension.CheckIfItemHasHistoricalData(parentForm ?? this, 
        "Client", 
        _clientBindingManager,
        "client_KEY",
        OnGetDeleteFailurePrompt))
      {
        return false;
      }
      return base.OnBeforeDelete();
    }

    private void _searchResultsView_MouseDown(object sender, MouseEventArgs e)
    {
      // The base handler runs first; only right clicks go on to change selection.
      base.OnMouseDown(e);

      if (e.Button != MouseButtons.Right)
      {
        return;
      }

      UltraGridRow row = null;

      if (_searchResultsView.UltraGrid.DataSource != null)
      {
        // Hit-tests at the mouse point to find the grid row under the cursor.
        var elem = _searchResultsView.UltraGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));

        if (elem != null)
        {
          row = (UltraGridRow)elem.GetContext(typeof(UltraGridRow));
          // Empty space or a group-by row clears the selection; an unselected row becomes the only
          // selection; an already selected row keeps the current multi-selection.
          if (row == null || row.IsGroupByRow)
          {
            _searchResultsView.UltraGrid.Selected.Rows.Clear();
          }
          else if (!row.Selected)
          {
            _searchResultsView.UltraGrid.Selected.Rows.Clear();
            row.Selected = true;
          }
        }
        else
        {
          _searchResultsView.UltraGrid.Selected.Rows.Clear();
        }
      }

      // The active row becomes the hit row, or null when the grid has no data source or nothing
      // was hit.
      _searchResultsView.UltraGrid.ActiveRow = row;
    }
  }
}
