/*
 * Implements the staff setup screen's overrides for edit-state changes, loading, adding, saving,
 * undoing, validating and deleting a staff member. OnLoadItem sets AllowEdit and AllowDelete
 * through GetHasEditRole and GetHasDeleteRole. OnEditStateChanged then turns per-tab privileges
 * into ReadOnly or Enabled states on each editor. Add, save, undo and delete all work through
 * _staffSetupFacade, which owns the staff dataset that the binding managers are positioned over.
 * After a save or delete succeeds, the search selection and related data are refreshed, and when
 * Practice Portal and online bill pay are both on, the portal mapping update is started
 * asynchronously. Save failures are reported by selecting the tab with errors and through
 * OnGetSaveFailurePrompt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.Model;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls;
using TelveTro.Common.Controls;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Security;
using TelveTro.Common.DataService;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    using ScreenStrings = SetupStrings;

    public partial class StaffSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        #region Methods

        /// <summary>
        /// Called when the user toggles edit mode.
        /// </summary>
        /// <param name="enabled">true if edit mode is active; false if read only mode is active.</param>
        protected override void OnEditStateChanged(bool enabled)
        {
            // allowEdit is the inverse of enabled, so it is true in read-only mode. Every ReadOnly
            // assignment below uses it, which makes each of those editors read-only whenever edit
            // mode is off.
            bool allowEdit = !enabled;
            // Every permission flag starts at DesignMode, so in the designer all editors appear
            // editable. At runtime each flag stays false unless a staff row is current and the
            // privilege checks below set it.
            bool enableMain = DesignMode;
            bool enableMainOffice = DesignMode;
            bool enableContacts = DesignMode;
            bool enableBenefits = DesignMode;
            bool enableAreaRatings = DesignMode;
            bool enableSecurityGroups = DesignMode;
            bool enableCustomFields = DesignMode;
            bool enableMemos = DesignMode;
            bool enableStatus = DesignMode;
            bool enableStaffTargets = DesignMode;
            bool canEditEin = DesignMode;
            bool canViewEin = DesignMode;

            // With no current staff row all flags stay false, so even in edit mode the editors are
            // read-only and the contact, benefit and security controls are disabled.
            if (!(DesignMode) && CurrentStaffDataRowView != null)
            {
                IDataService currentDataService = ServiceManager.CurrentDataService;
                PrivilegesBase ownerPrivileges = currentDataService.Authorization.Privileges;

                // The as-cast gives null when office_KEY is DBNull. The office check below treats
                // that as a staff row without an office, which allows the office field to be
                // edited.
                int? currentStaffOfficeKey = CurrentStaffDataRowView["office_KEY"] as int?;
                // canEnableFields carries the add, edit-self or office edit rules from
                // GetHasEditRole. It is ANDed into every tab flag below except the two EIN flags.
                bool canEnableFields = GetHasEditRole(ownerPrivileges, CurrentStaffDataRowView);
                
                // Do we have main edit rights? We need this one in particular to enable the Main and Contact tab pages.
                enableMain = ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Main_Edit) && canEnableFields;
                // Now, do the office restrictions allow us to edit the current row?
                enableMainOffice = enableMain &&
                                        ((InAdd &&
                                          ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Add_MOSO)) ||
                                         (!InAdd &&
                                          ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others_MOSO)) ||
                                         !currentDataService.Authorization.OfficeKey.HasValue ||
                                         !currentStaffOfficeKey.HasValue);

                // The contact is found by primary key in the Contact table of the same dataset. If
                // Find returns null, enableContacts stays false and the contact control is
                // disabled.
                DataRow contactRow = CurrentStaffDataRowView.Row.Table.DataSet.Tables["Contact"].Rows.Find(
                    CurrentStaffDataRowView.Row.Field<int>("contact_KEY"));
                enableContacts = canEnableFields && contactRow != null &&
                                      TableModules.Contact.HasOfficeEditRights(currentDataService, contactRow);
                
                // Enabled if we don't have staff management expired, and ...
                bool staffMgmtActive = !currentDataService.License.IsStaffManagementExpired;
                
                // isCurrentUser chooses between the Self and Others benefit roles. For example, a
                // user on their own row needs one of the three _Self roles; holding only the
                // _Others roles leaves benefits locked.
                bool isCurrentUser = CurrentStaffDataRowView.Row.Field<int>("staff_KEY") == currentDataService.Authorization.StaffKey;

                // We have adjust, earn or use privileges, depending on whether the "staff" is the current user or not.
                enableBenefits = (staffMgmtActive && 
                                        (isCurrentUser
                                             ? ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Benefits_Adjust_Self) ||
                                               ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Benefits_CompTime_Earn_Self) ||
                                               ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Benefits_CompTime_Use_Self)
                                             : ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Benefits_Adjust_Others) ||
                                               ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Benefits_CompTime_Earn_Others) ||
                                               ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Benefits_CompTime_Use_Others)))
                                        && canEnableFields;
                
                // Area ratings and staff targets also require an unexpired staff-management
                // license, unlike security groups, custom fields and memos.
                enableAreaRatings = staffMgmtActive && ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_SkillSet_Edit) && canEnableFields;
                enableSecurityGroups = ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Security_Edit) && canEnableFields;
                enableCustomFields = ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_CustFields_Edit) && canEnableFields;
                enableMemos = ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Memo_Edit) && canEnableFields;
                enableStaffTargets = staffMgmtActive && ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Targets_Edit) && canEnableFields;
                // Both EIN flags come straight from roles and ignore canEnableFields and office
                // rules. The SSN field's edit and view rights can therefore differ from those of
                // the rest of the row.
                canEditEin = ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Main_EIN_Edit);
                canViewEin = ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Main_EIN_View);
                // enableStatus is true only when a row is positioned and its date_left has a
                // value, that is, when the staff member has a leaving date.
                if (_staffBindingManager == null || _staffBindingManager.Position < 0)
                {
                    enableStatus = false;
                }
                else
                {
                    enableStatus = !(CurrentStaffDataRowView["date_left"] == DBNull.Value);
                }
            }

            _idEnhancedUltraTextEditor.ReadOnly = allowEdit || !enableMain;
            _sortUltraTextEditor.ReadOnly = allowEdit || !enableMain;
            _firstUltraTextEditor.ReadOnly = allowEdit || !enableMain;
            _middleUltraTextEditor.ReadOnly = allowEdit || !enableMain;
            _lastUltraTextEditor.ReadOnly = allowEdit || !enableMain;
            _hiredDropDownCalendar.ReadOnly = allowEdit || !enableMain;
            _leftDropDownCalendar.ReadOnly = allowEdit || !enableMain;
            // The bitwise OR with enableStatus keeps the status list read-only whenever date_left
            // is set, even for a user with main edit rights in edit mode.
            _statusDropDownList.ReadOnly = (allowEdit || !enableMain) | enableStatus;
            // Only the office editor uses enableMainOffice. A user limited by office rules can
            // therefore edit the other main fields while the office stays locked.
            _officeSearchTextBox.ReadOnly = allowEdit || !enableMainOffice;
            _departmentDropDownList.ReadOnly = allowEdit || !enableMain;
            _supervisorSearchTextBox.ReadOnly = allowEdit || !enableMain;
            _typeDropDownList.ReadOnly = allowEdit || !enableMain;
            _educationMetDropDownCalendar.ReadOnly = allowEdit || !enableMain;
            _experienceMetDropDownCalendar.ReadOnly = allowEdit || !enableMain;
            _examPassedDropDownCalendar.ReadOnly = allowEdit || !enableMain;
            _dateCertifiedDropDownCalendar.ReadOnly = allowEdit || !enableMain;
            _certificationNumberUltraTextEditor.ReadOnly = allowEdit || !enableMain;
            // Controls switched through Enabled use enabled directly. The ReadOnly ones above use
            // its inverse through allowEdit.
            _contactSetupControl.Enabled = enabled && enableContacts;

            SetBenefitGridActivation(enabled && enableBenefits);
            // ReadOnlyTemplateOnBottom locks the area rating grid's add-row template unless edit
            // mode is on and area ratings are permitted.
            _areaRatingAccessGrid.ReadOnlyTemplateOnBottom = !(enabled && enableAreaRatings);

            RefreshRateState(enabled);
            _staffTargetView.ReadOnly = allowEdit || !enableStaffTargets;
            
            // Group membership is locked for a staff member with a leaving date. The context menu
            // then takes whatever enabled state the grid ended up with.
            _memberOfCheckedListGrid.Enabled = enabled && enableSecurityGroups && !enableStatus;
            _securityGroupContextMenuStrip.ReadOnly = !_memberOfCheckedListGrid.Enabled;
            // Password reset stays off while adding. For a new item, OnSave calls ChangePassword
            // after a successful save instead.
            _resetPasswordButton.Enabled = enabled && enableSecurityGroups && !AddingItem;

            _customValueGrid.ReadOnly = allowEdit || !enableCustomFields;

            _memoUltraTextEditor.ReadOnly = allowEdit || !enableMemos;

            if (enabled)
            {
                // If the ID editor already has focus, focus moves to the main tab page and back,
                // so the editor is entered again now that its ReadOnly state may have changed.
                if (ActiveControl == _idEnhancedUltraTextEditor)
                {
                    _mainTabPage.Focus();
                    _idEnhancedUltraTextEditor.Focus();
                }
                // When adding, the main tab is selected and focus moves to its first tab stop.
                // When editing, focus moves only if the active control is not already inside the
                // selected tab.
                bool isOutstandingFocus = true;
                if (AddingItem)
                {
                    _staffTabControl.SelectedTab = _mainTabPage;
                }
                else
                {
                    isOutstandingFocus = !IsDescendent(_staffTabControl.SelectedTab, ActiveControl);
                }
                if (isOutstandingFocus && _staffTabControl.SelectedTab != null)
                {
                    // FindNextTabStop looks from this control into the selected tab, and its
                    // result is focused directly.
                    FindNextTabStop(this, _staffTabControl.SelectedTab).Focus();
                }
                if (!DesignMode && CurrentStaffDataRowView != null)
                {
                    IDataService dataService = ServiceManager.CurrentDataService;
                    if (enabled)
                    {
                        // Only with a Practice Portal license and an existing staff row does the
                        // contact control fix mapping errors. The row's contact key is passed as
                        // both the first and second argument.
                        if (dataService.License.IsPracticePortal)
                        {
                            if (CurrentStaffDataRowView != null && !AddingItem)
                            {
                                int contactKey = CurrentStaffDataRowView.Row.Field<int>("contact_KEY");
                                _contactSetupControl.FixMappingErrors(contactKey, contactKey, null);
                            }
                        }
                    }
                }
            }

            // The current status, hire date and type are recorded in the _last fields every time
            // the edit state changes.
            _lastStatus = _statusDropDownList.Value;
            _lastHired = _hiredDropDownCalendar.Value;
            _lastType = _typeDropDownList.Value;

            _ssnFormattedTextBox.ReadOnly = allowEdit || !canEditEin;
            // Without the view role the SSN text is masked. CanEdit follows the edit role alone,
            // while ReadOnly also requires edit mode.
            _ssnFormattedTextBox.ApplyMask = !canViewEin;
            _ssnFormattedTextBox.CanEdit = canEditEin;

            // The edit-multiple label is enabled only outside edit mode, or in the designer.
            _editMultipleLabel.Enabled = !enabled || DesignMode;

            // The base handler runs last, after all the control states above are set.
            base.OnEditStateChanged(enabled);
        }

        /// <summary>
        /// Decides whether the user may edit the given staff row. In add mode only the add role
        /// counts. For an existing row, the user's own record needs the edit-self role. Other
        /// records go to TableModules.Staff.HasOfficeRights with the same-office and other-office
        /// edit roles and the row's office key. With no row, the general edit role decides.
        /// </summary>
        private bool GetHasEditRole([NotNull] PrivilegesBase privileges, [CanBeNull] DataRowView selectedStaffRowView)
        {
            if (InAdd)
            {
                return privileges.HasRole(Privileges.CSP_Data_Staff_Add);
            }

            if (selectedStaffRowView != null)
            {
                // The office key is read into a local that the lambda below captures. It is null
                // when the column holds DBNull.
                int? officeKey = selectedStaffRowView["office_KEY"] as int?;

                int staffKey = (int) selectedStaffRowView["staff_KEY"];

                // Comparing against the signed-in staff key is what routes a user's own record to
                // the edit-self role instead of the office rules.
                if (staffKey == ServiceManager.CurrentAuthorization.StaffKey)
                {
                    return privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Self);
                }

                return TableModules.Staff.HasOfficeRights(ServiceManager.CurrentAuthorization,
                                                          Privileges.CSP_Data_Staff_Edit_Others_MOSS,
                                                          Privileges.CSP_Data_Staff_Edit_Others_MOSO,
                                                          () => officeKey);
            }

            return privileges.HasRole(Privileges.CSP_Data_Staff_Edit);
        }

        /// <summary>
        /// Returns false for the signed-in user's own staff row, so users cannot delete themselves.
        /// Other rows are checked by office with the same-office and other-office delete roles.
        /// With no row, the general delete role decides.
        /// </summary>
        private static bool GetHasDeleteRole([NotNull] PrivilegesBase privileges, [CanBeNull] DataRowView selectedStaffRowView)
        {
            if (selectedStaffRowView != null)
            {
                int staffKey = (int) selectedStaffRowView["staff_KEY"];
                if (staffKey == ServiceManager.CurrentAuthorization.StaffKey)
                {
                    return false;
                }

                int? officeKey = selectedStaffRowView["office_KEY"] as int?;

                return TableModules.Staff.HasOfficeRights(ServiceManager.CurrentAuthorization,
                                                          Privileges.CSP_Data_Staff_Delete_MOSS,
                                                          Privileges.CSP_Data_Staff_Delete_MOSO,
                                                          () => officeKey);
            }

            return privileges.HasRole(Privileges.CSP_Data_Staff_Delete);
        }

        /// <summary>
        /// Called when the user needs to load a new set of data.
        /// </summary>
        /// <param name="primaryKey">The key associated with the requested data. If the specific item is not
        /// available the control should attempt to load the next appropriate item.</param>
        /// <param name="showMessage">True means that an information message should be
        /// displayed to the user.</param>
        /// <returns>True if a data load took place.</returns>
        protected override bool OnLoadItem(int primaryKey, bool showMessage)
        {
            // A user without the view-others role whose search grid has a hidden or disabled
            // active row is sent back to their own staff row by staff_KEY. The method then returns
            // false without loading anything.
            int currentStaffKey = ServiceManager.CurrentAuthorization.StaffKey;
            PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
            if (!privileges.HasRole(Privileges.CSP_Data_Staff_View_Others))
            {
                if (_searchResultsView.UltraGrid.ActiveRow != null)
                {
                    if (_searchResultsView.UltraGrid.ActiveRow.Hidden ||
                        _searchResultsView.UltraGrid.ActiveRow.Activation == Activation.Disabled)
                    {
                        ActivateRow("staff_KEY", currentStaffKey);
                        return false;
                    }
                }
            }

            // Facade data and the contact control's loaded link custom fields are cleared first,
            // so nothing from the previous staff row remains before the new load.
            _staffSetupFacade.ClearData();
            _contactSetupControl.ClearLoadedLinksCustomFields();

            _staffSetupFacade.Load(primaryKey, false);

            // The rest of the load runs only when the load left a positioned staff row. Without
            // the main view role, the ID and sort fields are copied from the search grid's
            // staff_id and description cells so the header still shows who is loaded.
            if (_staffBindingManager.Count > 0 && _staffBindingManager.Position >= 0)
            {
                if (!privileges.HasRole(Privileges.CSP_Data_Staff_Main_View) &&
                    _searchResultsView.UltraGrid.ActiveRow != null)
                {
                    _idEnhancedUltraTextEditor.Text = _searchResultsView.UltraGrid.ActiveRow.Cells["staff_id"].Text;
                    _sortUltraTextEditor.Text = _searchResultsView.UltraGrid.ActiveRow.Cells["description"].Text;
                }

                // Security groups and the photograph are reloaded for the newly positioned row.
                LoadStaffSecurityGroups();
                LoadPhotograph();
            }

            DataRowView selectedStaffRowView = CurrentStaffDataRowView;

            // AllowEdit needs both the row-level rule and at least one edit role from the list.
            // For example, a user with the edit-self role but no listed edit role loads their own
            // row with AllowEdit false.
            AllowEdit = GetHasEditRole(privileges, selectedStaffRowView) && 
                        (privileges.HasRole(Privileges.CSP_Data_Staff_Main_Edit) ||
                         privileges.HasRole(Privileges.CSP_Data_Contact_Staff_Edit) ||
                         privileges.HasRole(Privileges.CSP_Data_Staff_Benefits_Adjust) ||
                         privileges.HasRole(Privileges.CSP_Data_Staff_SkillSet_Edit) ||
                         privileges.HasRole(Privileges.CSP_Data_Staff_Rates_Edit) ||
                         privileges.HasRole(Privileges.CSP_Data_Staff_Targets_Edit) ||
                         privileges.HasRole(Privileges.CSP_Data_Staff_Security_Edit) ||
                         privileges.HasRole(Privileges.CSP_Data_Staff_CustFields_Edit) ||
                         privileges.HasRole(Privileges.CSP_Data_Staff_Memo_Edit)); // must allow some edits.
            
            // AllowDelete comes only from the row-level delete rule and does not depend on
            // AllowEdit.
            AllowDelete = GetHasDeleteRole(privileges, selectedStaffRowView);

            // The base load runs after both permissions are set, and its result is returned.
            return base.OnLoadItem(primaryKey, showMessage);
        }

        /// <summary>
        /// Called when the user requests to add a new item.
        /// </summary>
        /// <returns>True if a new item was added. False if the user cancelled. Caller must set IsDone if false.</returns>
        protected override bool OnAdd()
        {
            // Adding requires the main edit role. Without it, a message built from the glossary's
            // singular staff term and the product name is shown, and the method returns false.
            PrivilegesBase ownerPrivileges = ServiceManager.CurrentAuthorization.Privileges;
            if (!ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Main_Edit))
            {
                MessageBox.Show(FindForm(),
                                StringFormatter.Format(ScreenStrings.StaffSetupControl_MustHaveEditPrivilegesToAddStaffErrorPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffSingular).Singular),
                                BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK);
                return false;
            }

            // The main tab is selected before the new rows are created, so the user starts on the
            // main fields.
            _staffTabControl.SelectedTab = _mainTabPage;

            // Dirty tracking stays suspended until the benefits are seeded below. The default
            // status, office, contact and benefits are therefore written while IsDirtySuspended is
            // true, and it is set back to false at the end.
            _staffSetupFacade.IsDirtySuspended = true;
            // A new row is added through both the list binding and the detail binding. Status then
            // defaults to the key in the first row of the status drop-down.
            _staffListBindingManager.AddNew();
            _staffBindingManager.AddNew();
            _statusDropDownList.Value = _statusDropDownList.Rows[0].Cells[StaffStatusEntity.StaffStatusKey].Value;

            // Check in case I do not have any office DAD and I have minimum one MO DAD.
            if (ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Add_MOSS) && !ownerPrivileges.HasRole(Privileges.CSP_Data_Staff_Add_MOSO))
            {
                // A user who holds the same-office add role but not the other-office role gets the
                // new staff member placed in their own office. If their authorization has no
                // office key, office_KEY is left as is.
                if (ServiceManager.CurrentAuthorization.OfficeKey != null)
                {
                    CurrentStaffDataRowView["office_KEY"] = ServiceManager.CurrentAuthorization.OfficeKey;
                }
            }

            // A staff-type contact is created by the contact control, and its key is stored on the
            // new staff row.
            CurrentStaffDataRowView["contact_KEY"] = _contactSetupControl.AddNewContact(ContactType.Staff, null);

            // Related data and security groups are positioned for the new row before its edit is
            // ended.
            PositionRelatedData();
            LoadStaffSecurityGroups();
            // End the current edit because we don't want Undo to try to clear this pending change.
            _staffBindingManager.EndCurrentEdit();

            // remove any benefits that might already exist 
            _staffSetupFacade.Tables["Staff_Benefit_Entry"].Clear();
            // Both benefit tables are emptied so that AddStaffBenefits seeds entries only for the
            // new row's staff_KEY.
            _staffSetupFacade.Tables["Staff_Benefit"].Clear();

            _staffSetupFacade.AddStaffBenefits((int) CurrentStaffDataRowView["staff_KEY"]);
            
            _staffSetupFacade.IsDirtySuspended = false;

            // Add mode is completed for the search results before returning true.
            FinishGoingIntoAddModeForSearchResults();

            return true;
        }

        protected override void OnSaving(CancelEventArgs e)
        {
            // The base checks run first. If they cancel, no staff-specific checks run.
            base.OnSaving(e);
            if (!e.Cancel)
            {
                // Contact fields are auto-filled before any error checks, so the checks see the
                // filled values.
                AutoFillContact();

                // Target errors are cleared and then rechecked. If the contact control or the
                // target view reports errors, the save is cancelled and the tab holding the errors
                // is selected.
                _staffTargetView.ClearErrors();

                if (_contactSetupControl.HasErrorsPreventingSave || _staffTargetView.HasErrors)
                {
                    e.Cancel = true;
                    SetTabPageToTabWithErrors();
                }

                if (!e.Cancel)
                {
                    // The contact control's own OnSaving is consulted only when nothing has
                    // cancelled yet, and a false result cancels the save.
                    e.Cancel = !_contactSetupControl.OnSaving(null);
                }
            }
        }

        protected override bool OnSave()
        {
            // The filter built here uses DataSetExpressionFormatter to match staff_id. It is used
            // to find the saved row again after RefreshData has reloaded the table.
            DataRowView currentDataRowView = (DataRowView) _staffBindingManager.Current;
            string currentId = (string) currentDataRowView["staff_id"];
            string whereClause = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "staff_id", currentId);

            // Security group membership is saved before the facade save.
            SaveStaffSecurityGroups();

            // The staff_id and user_name must be the same, so forcing this here
            if (!currentDataRowView.Row.Field<string>("user_name").Equals(currentId, StringComparison.Ordinal))
                currentDataRowView["user_name"] = currentId;
            
            // The active rate row's effective date is remembered, so the same rate can be
            // activated again after the refresh.
            object previousEffectiveDate = null;
            if (_rateListUltraGrid.ActiveRow != null)
            {
                previousEffectiveDate = _rateListUltraGrid.ActiveRow.Cells[StaffRateTableEntity.EffectiveDate].Value;
            }

            // Both CurrentChanged handlers are detached while saving and refreshing. On success
            // only the rate table handler is attached again below.
            _staffRateTableBindingManager.CurrentChanged -= _staffRateTableBindingManager_CurrentChanged;
            _staffAreaRatingBindingManager.CurrentChanged -= _staffAreaRatingBindingManager_CurrentChanged;

            IDataService dataService = ServiceManager.CurrentDataService;

            Expression staffPortalContactExpression = null;
            // The portal restriction is computed from changed contacts before Save runs, and only
            // when Practice Portal and online bill pay are both enabled. Otherwise it stays null.
            if (dataService.License.IsPracticePortal && FirmSettings.Instance.OnlineBillPayEnabled)
            {
                staffPortalContactExpression = ContactSetupFacade.GetClientRestrictionFromChangedContacts(
                        _staffSetupFacade.Tables["Contact"]);
            }

            if (_staffSetupFacade.Save())
            {
                // The portal mapping update is started asynchronously with the expression computed
                // before the save, which may be null.
                OnlineBillPayOperation.UpdateClientAndPortalMappingAsync(dataService, staffPortalContactExpression, false);

                // After the refresh, the search selection and the custom field grid are keyed to
                // the current staff_KEY.
                RefreshData();
                ListFacade.Instance.ResetLastModifiedTime();
                _searchResultsModel.CurrentSelectionKey = (int) CurrentStaffDataRowView["staff_KEY"];

                // Keep the Custom Field Grid in Sync
                _customValueGrid.RowKey = (int)CurrentStaffDataRowView["staff_KEY"];
                if (AddingItem)
                {
                    // For a newly added item, ChangePassword is called with the authorization
                    // string, the staff id, an empty string and true.
                    ServiceManager.CurrentSecurityService.ChangePassword(
                        dataService.Authorization.AuthorizationString, currentId,
                        string.Empty, true);
                }

                LoadStaffSecurityGroups();

                LoadPhotograph();

                // The saved row is found by staff_id, and the first match's contact_KEY is handed
                // to the contact control.
                DataRow[] currentRow = _staffSetupFacade.StaffTable.Select(whereClause);
                if (currentRow.Length > 0)
                {
                    _contactSetupControl.ContactKey = (int) currentRow[0]["contact_KEY"];
                }

                // Removing the handler before adding it leaves exactly one subscription, however
                // many times this path runs.
                _staffRateTableBindingManager.CurrentChanged -= _staffRateTableBindingManager_CurrentChanged;
                _staffRateTableBindingManager.CurrentChanged += _staffRateTableBindingManager_CurrentChanged;
                // Only a remembered DateTime triggers this reselection. The active row is cleared
                // first, so if no rate row has an equal effective date, no rate row stays active.
                if (previousEffectiveDate is DateTime)
                {
                    _rateListUltraGrid.ActiveRow = null;
                    foreach (UltraGridRow row in _rateListUltraGrid.Rows)
                    {
                        if (row.Cells[StaffRateTableEntity.EffectiveDate].Value.Equals(previousEffectiveDate))
                        {
                            row.Activate();
                            break;
                        }
                    }
                }

                SetDirty(false);
                return true;
            }

            // On failure, the rate grid's AfterRowActivate handler is attached, contact errors are
            // shown, and the tab with errors is selected.
            _rateListUltraGrid.AfterRowActivate += _rateListUltraGrid_AfterRowActivate;
            _contactSetupControl.SetErrors();
            SetTabPageToTabWithErrors();
            
            // For now, the only table in the set which performs validation is RateTable - 
            // there isn't currently a seperation of concerns setup here. So, we need to manually 
            // find out which row failed and highlight it, while making sure the changed isn't
            // reverted.
            if (_staffSetupFacade.StaffRateTableTable.HasErrors && _rateListUltraGrid.ActiveRow != null)
            {
                // The active rate row's key is located in the rate grid's CurrencyManager list,
                // and that index becomes the position. For example, a match at the third item sets
                // Position to 2.
                object staffRateTableKey = _rateListUltraGrid.ActiveRow.Cells[StaffRateTableEntity.StaffRateTableKey].Value;
                CurrencyManager manager = (CurrencyManager)BindingContext[_rateListUltraGrid.DataSource, _rateListUltraGrid.DataMember];
                if (manager.List.Count > 0)
                {
                    int i = 0;
                    foreach (object item in manager.List)
                    {
                        if (item is DataRowView && ((DataRowView)item)[StaffRateTableEntity.StaffRateTableKey].Equals(
                            staffRateTableKey))
                        {
                            manager.Position = i;
                            break;
                        }
                        i++;
                    }
                }
            }

            // On the failure path the custom field grid is refreshed and false is returned.
            _customValueGrid.RefreshData();
            return false;
        }

        /// <summary>
        /// Undos the last set of unsaved changes made on the form.
        /// </summary>
        protected override bool OnUndo()
        {
            // The facade undo and the reloads run only when a staff row is positioned. The base
            // undo runs in every case.
            if (_staffBindingManager != null && _staffBindingManager.Position >= 0)
            {
                // IsDirty is read before the facade undo. Only a screen that was dirty before it
                // gets the clean flag and the reloads below.
                bool isDirty = IsDirty;

                _staffSetupFacade.Undo();

                if (isDirty)
                {
                    SetDirty(false);

                    LoadStaffSecurityGroups();

                    LoadPhotograph();

                    _contactSetupControl.RefreshData();

                    _customValueGrid.RefreshData();

                    // Targets are refreshed last, after the contact control and custom field grid
                    // have been reloaded.
                    _staffTargetView.Refresh(true);
                }
            }
            return base.OnUndo();
        }

        protected override bool OnValidateCurrentRow()
        {
            // A null current row means the staff member is no longer available. The user is told,
            // the data is refreshed, and validation fails.
            if (CurrentStaffDataRowView == null)
            {
                MessageBox.Show(FindForm(), StringFormatter.Format(ScreenStrings.StaffSetupControl_StaffNoLongerAvailablePrompt,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffSingular).Singular), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
                RefreshData();
                return false;
            }

            return true;
        }

        protected override bool OnDelete()
        {
            // With no current row there is nothing to delete, and the method reports success.
            DataRowView currentStaffDataRowView = CurrentStaffDataRowView;
            if (currentStaffDataRowView == null)
            {
                return true;
            }

            int staffKey = (int)currentStaffDataRowView["staff_KEY"];
            // The next row is chosen before deleting, while the deleted row's staff_KEY is still
            // in the grid.
            UltraGridRow nextRow = DetermineNextRowAfterDelete(staffKey);

            IDataService dataService = ServiceManager.CurrentDataService;
            Expression staffPortalContactExpression = null;
            // The portal restriction is taken from the staff member's contact before the delete
            // removes it. It is computed only when Practice Portal and online bill pay are both
            // enabled.
            if (dataService.License.IsPracticePortal && FirmSettings.Instance.OnlineBillPayEnabled)
            {
                staffPortalContactExpression = ContactSetupFacade.GetClientRestrictionFromContact(
                        _staffSetupFacade.Tables["Contact"], 
                        currentStaffDataRowView.Row.Field<int>("contact_KEY"));
            }

            if (_staffSetupFacade.Delete(staffKey))
            {
                // After a successful delete, the portal update starts asynchronously and the
                // list's last-modified time is reset.
                OnlineBillPayOperation.UpdateClientAndPortalMappingAsync(dataService, staffPortalContactExpression, false);

                ListFacade.Instance.ResetLastModifiedTime();

                object primaryKey = null;
                // When there is a next row, its staff_KEY is loaded. Otherwise the selection key
                // is set to null.
                if (nextRow != null)
                {
                    primaryKey = nextRow.Cells["staff_KEY"].Value;
                    int newPrimaryKey = (int)primaryKey;
                    _staffSetupFacade.Load(newPrimaryKey, false);
                }

                _searchResultsModel.CurrentSelectionKey = primaryKey;

                PositionRelatedData();

                return true;
            }

            // A failed delete rejects pending changes and repositions related data before
            // returning false.
            _staffSetupFacade.RejectChanges();
            PositionRelatedData();

            return false;
        }

        protected override void OnDoneButtonVisibleChanged(EventArgs e)
        {
            base.OnDoneButtonVisibleChanged(e);
            // The edit-multiple label is shown exactly when the done button is hidden.
            _editMultipleLabel.Visible = !_doneButton.Visible;
        }

        /// <summary>
        /// Returns the current row's staff_id, or an empty string when no staff row is current.
        /// </summary>
        private string GetItemIdentifier()
        {
            DataRowView currentStaffDataRowView = CurrentStaffDataRowView;
            if (currentStaffDataRowView != null)
            {
                return currentStaffDataRowView.Row.Field<string>("staff_id");
            }

            return string.Empty;
        }

        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            //DbFacade reports data errors at the Grid or TableLevel
            string errorText = _staffSetupFacade.GetRowError();
            // A row error from the facade is returned as is. Otherwise, if any tab has errors, the
            // empty errorText is returned. If no tab has errors, the facade column error is tried
            // next, then the base prompt.
            if (errorText.Length <= 0)
            {
                foreach (TabPage page in _staffTabControl.TabPages)
                {
                    if (CheckTabPageForErrors(page))
                    {
                        return errorText; //prompt will be generic why we didn't save
                    }
                }

                errorText = _staffSetupFacade.GetColumnError();

                if (errorText.Length <= 0)
                {
                    errorText = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }
            return errorText;
        }
        #endregion Methods
    }
}
