/*
 * Switches the client setup screen between viewing and editing, loads a client, adds a new client
 * and supplies the confirmation and security prompts. OnEditStateChanged works out which parts of
 * the screen the user may edit from their roles and office rights. It then sets ReadOnly or
 * Enabled on each editor, and DisableDigitaIntegrationFields can lock more fields afterwards.
 * OnAdding checks the license client limit before OnAdd creates and fills the new row, and OnAdded
 * undoes the add if the Digita step fails. OnSaving runs base validation, contact autofill, error
 * checks, the target date check and the contact control's own save in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using EWSoftware.PDI;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinTabControl;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Datasharing;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Portlets;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Presentation.Properties;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Core;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.Resources;

using Ookii.Dialogs.WinForms;
using PracticeStaffPrivileges = TelveTro.PracticeSchema.Privileges;



using TelveTro.Common.Office;

using System.Web;
using System.Data.SqlClient;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ClientSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        #region Protected Methods

        /// <summary>
        /// Called with true when the screen enters edit and false when it leaves. Each tab flag
        /// starts equal to DesignMode, so in the designer every tab counts as editable and only the
        /// enabled argument decides the read-only state.
        /// </summary>
        protected override void OnEditStateChanged(bool enabled)
        {
            var privileges = ServiceManager.CurrentAuthorization.Privileges;

            // Every editor below combines readOnly with its tab flag, so a field is editable only
            // while editing and only when the user holds that tab's right.
            var readOnly = !enabled;
            var mainEditable = DesignMode;
            var contactEditable = DesignMode;
            var engagementEditable = DesignMode;
            var linksEditable = DesignMode;
            var customFieldsEditable = DesignMode;
            var billingEditable = DesignMode;
            var memoEditable = DesignMode;
            var einEditable = DesignMode;
            var canViewEin = DesignMode;

            // Decides only whether the office search box is editable. It is kept apart from
            // mainEditable because moving a client between offices needs extra rights.
            var control = DesignMode;

            // With no current client at runtime, every flag stays false and the whole screen ends
            // up read-only.
            if (!DesignMode && CurrentClientDataRowView != null)
            {
                // Read with "as int?", so a DBNull or missing office gives null rather than
                // throwing.
                var officeKey = CurrentClientDataRowView["office_KEY"] as int?;

                // Because && binds tighter than ||, the add role counts only in add mode;
                // otherwise the office-rights check decides, given the client's office key through
                // a lambda.
                var privilegesAllow = InAdd && privileges.HasRole(Privileges.CSP_Data_Client_Add) ||
                    Staff.HasOfficeRights(
                        ServiceManager.CurrentAuthorization,
                        Privileges.CSP_Data_Client_Edit_MOSS,
                        Privileges.CSP_Data_Client_Edit_MOSO,
                        () => officeKey);

                // Main tab editing needs both the main edit role and the general add/edit
                // allowance.
                mainEditable = privileges.HasRole(Privileges.CSP_Data_Client_Main_Edit) && privilegesAllow;

                
                if (mainEditable)
                {
                    // Expanded, control is true when adding with Add_MOSO, when editing with
                    // Edit_MOSO, when the user has no office key, or when the client has no
                    // office. Example: editing, user office 5, no Edit_MOSO, client office 3 gives
                    // false, so the office box stays read-only.
                    control = !((!InAdd || !privileges.HasRole(Privileges.CSP_Data_Client_Add_MOSO)) && (
                            InAdd || !privileges.HasRole(Privileges.CSP_Data_Client_Edit_MOSO)) && ServiceManager.CurrentAuthorization.OfficeKey.HasValue)
                        || !officeKey.HasValue;
                }

                else
                {
                    // Without main tab rights the office can never be changed, whatever the office
                    // roles.
                    control = false;
                }

                contactEditable = privileges.HasRole(Privileges.CSP_Data_Contact) && privilegesAllow;
                engagementEditable = privileges.HasRole(Privileges.CSP_Data_Client_Engagement_Edit) && privilegesAllow;
                linksEditable = privileges.HasRole(Privileges.CSP_Data_Client_Links_Edit) && privilegesAllow;
                customFieldsEditable = privileges.HasRole(Privileges.CSP_Data_Client_CustFields_Edit) &&
                                       privilegesAllow;
                billingEditable = privileges.HasRole(Privileges.CSP_Data_Client_Billing_Edit) && privilegesAllow;
                memoEditable = privileges.HasRole(Privileges.CSP_Data_Client_Memo_Edit) && privilegesAllow;
                // The EIN flags ignore privilegesAllow, but the SSN editors further down also
                // require mainEditable before they become editable.
                einEditable = privileges.HasRole(Privileges.CSP_Data_Client_Main_EIN_Edit);
                canViewEin = privileges.HasRole(Privileges.CSP_Data_Client_Main_EIN_View);
            }

            _idEnhancedUltraTextEditor.ReadOnly = readOnly || !mainEditable;
            _sortUltraTextEditor.ReadOnly = readOnly || !mainEditable;
            _name1UltraTextEditor.ReadOnly = readOnly || !mainEditable;
            _name2UltraTextEditor.ReadOnly = readOnly || !mainEditable;
            _individualFirstUltraTextEditor.ReadOnly = readOnly || !mainEditable;
            _individualLastUltraTextEditor.ReadOnly = readOnly || !mainEditable;
            _individualDateOfBirthCalendar.ReadOnly = readOnly || !mainEditable;
            _spouseFirstUltraTextEditor.ReadOnly = readOnly || !mainEditable;
            _spouseLastUltraTextEditor.ReadOnly = readOnly || !mainEditable;
            _spouseDateOfBirthCalendar.ReadOnly = readOnly || !mainEditable;
            _classDropDownList.ReadOnly = readOnly || !mainEditable;
            // Status also stays read-only once the left date holds a DateTime value, so a client
            // with a left date cannot change status here.
            _statusDropDownList.ReadOnly = (readOnly || !mainEditable || _leftDropDownCalendar.Value is DateTime);
            _startDropDownCalendar.ReadOnly = readOnly || !mainEditable;
            _leftDropDownCalendar.ReadOnly = readOnly || !mainEditable;
            _fyeUltraComboEditor.ReadOnly = readOnly || !mainEditable;
            // The only main tab editor gated by control instead of mainEditable.
            _officeSearchTextBox.ReadOnly = readOnly || !control;
            _entityDropDownList.ReadOnly = readOnly || !mainEditable;
            _industryCodeEntry.ReadOnly = readOnly || !mainEditable;
            _partnerSearchTextBox.ReadOnly = readOnly || !mainEditable;
            _managerSearchTextBox.ReadOnly = readOnly || !mainEditable;
            _associateSearchTextBox.ReadOnly = readOnly || !mainEditable;
            _referralTypeDropDownList.ReadOnly = readOnly || !mainEditable;
            // Receives true only when editing and the main tab is editable.
            ReferralTypeChanged(enabled && mainEditable);

            _wonDateDropDownCalendar.ReadOnly = readOnly || !mainEditable;
            _wonReasonDropDownList.ReadOnly = readOnly || !mainEditable;

            _lostReasonDropDownList.ReadOnly = readOnly || !mainEditable;
            _lostToDropDownList.ReadOnly = readOnly || !mainEditable;

            _arLimitDropDownCalculator.ReadOnly = readOnly || !mainEditable;
            _wipLimitDropDownCalculator.ReadOnly = readOnly || !mainEditable;

            _customValueGrid.ReadOnly = readOnly || !mainEditable;

            _clientSetupContactSetupControl.SetEnabled(enabled && contactEditable);
            _engagementSetupControl.ReadOnly = readOnly || !engagementEditable;

            var dataService = ServiceManager.CurrentDataService;
            // Project permissions need editing, an enabled license and one that has not expired;
            // each grid permission then also needs its own role.
            var isProjectManagementEnabled = enabled && dataService.License.IsProjectManagementEnabled && !dataService.License.IsProjectManagementExpired;
            _projectGrid.HasAddProjectPermission = isProjectManagementEnabled && privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Add);
            _projectGrid.HasEditProjectPermission = isProjectManagementEnabled && privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Edit);
            _projectGrid.HasDeleteProjectPermission = isProjectManagementEnabled && privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Delete);
            _projectGrid.HasAddTaskPermission = isProjectManagementEnabled && privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Add);
            _projectGrid.HasEditTaskPermission = isProjectManagementEnabled && privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit);
            _projectGrid.HasDeleteTaskPermission = isProjectManagementEnabled && privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Delete);

            UpdateProjectButtons(enabled);

            // The bill-to-principal checkbox flips the billing fields. When it is checked, the
            // principal client box opens and the invoice format fields lock; when it is unchecked,
            // the reverse happens. Example: checked, editing, billing rights gives principal
            // ReadOnly false and invoice format ReadOnly true.
            _billToPrincipalUltraCheckEditor.Enabled = enabled && billingEditable;
            _principalClientSearchTextBox.ReadOnly = !_billToPrincipalUltraCheckEditor.Checked || readOnly || !billingEditable;
            _invoiceFormatDropDownList.ReadOnly = _billToPrincipalUltraCheckEditor.Checked || readOnly || !billingEditable;
            // Statement format, days until due and the service charge checkbox all follow the
            // invoice format's read-only state.
            _statementFormatDropDownList.ReadOnly = _invoiceFormatDropDownList.ReadOnly;
            _daysUntilInvoiceDueUltraCalculatorDropDown.ReadOnly = _invoiceFormatDropDownList.ReadOnly;
            _assessServiceChargeUltraCheckEditor.Enabled = !_invoiceFormatDropDownList.ReadOnly;
            // The service charge list also needs the assess service charge box to be checked, as
            // read at this moment.
            _serviceChargeDropDownList.ReadOnly = !_assessServiceChargeUltraCheckEditor.Checked || _invoiceFormatDropDownList.ReadOnly;
            _billingInstructionsUltraTextEditor.ReadOnly = readOnly || !billingEditable;
            _billingEmailRecipientsUltraTextEditor.ReadOnly = readOnly || !billingEditable;
            _billingEmailRecipientsUltraButton.Enabled = !readOnly && billingEditable;

            // Assigned a second time. This later value wins, so custom fields end up following the
            // custom fields role rather than the main tab role.
            _customValueGrid.ReadOnly = readOnly || !customFieldsEditable;

            // Kept in a field because the note control may be null here; the value is applied to
            // the control only when it exists.
            _clientNotesReadOnly = readOnly || !memoEditable;

            if (_clientNoteControl != null)
                _clientNoteControl.ReadOnly = _clientNotesReadOnly;

            _linksControl.ReadOnly = readOnly || !linksEditable;

            if (enabled)
            {
                if (ActiveControl == _idEnhancedUltraTextEditor)
                {
                    _mainTabPage.Focus();
                    _idEnhancedUltraTextEditor.Focus();
                }

                // In add mode the main tab is forced and focus always moves. When editing an
                // existing client, focus moves only if the active control is not already inside
                // the selected tab, so a field the user clicked keeps focus.
                bool goToNextTab = true;

                if (AddingItem)
                {
                    _clientTabControl.SelectedTab = _mainTabPage;
                }
                else
                {
                    goToNextTab = !IsDescendent(_clientTabControl.SelectedTab, ActiveControl);
                }

                // When loading a Client from the search results and Editing, place focus on the first tab stop.
                // SelectedTab will be null if the grid does not have any Clients to search.
                if (goToNextTab && _clientTabControl.SelectedTab != null)
                    FindNextTabStop(this, _clientTabControl.SelectedTab).Focus();

                _engagementSetupControl.UnlockAllEngagements();
            }

            // Snapshots the current entity, status, office and staff selections into the _last
            // fields on every state change, both entering and leaving edit.
            _lastEntity = _entityDropDownList.Value;
            _lastStatus = _statusDropDownList.Value;
            _lastOffice = _officeSearchTextBox.Key;
            _lastPartnerStaff = _partnerSearchTextBox.Key;
            _lastManagerStaff = _managerSearchTextBox.Key;
            _lastAssociateStaff = _associateSearchTextBox.Key;

            // Multi-client editing is offered only while this screen is not editing and the user
            // has that screen's role.
            _editMultipleClientsLinkLabel.Enabled = !enabled && EditMultipleClientsScreen.HasRole();

            // Editing the SSN needs edit mode, main tab rights and the EIN edit role. The mask is
            // applied whenever the view role is missing, so a user with edit but not view rights
            // edits a masked value.
            _einSsnFormattedTextBox.ReadOnly = readOnly || !mainEditable || !einEditable;
            _einSsnFormattedTextBox.ApplyMask = !canViewEin;
            _einSsnFormattedTextBox.CanEdit = einEditable;

            _spouseSsnFormattedTextBox.ReadOnly = readOnly || !mainEditable || !einEditable;
            _spouseSsnFormattedTextBox.ApplyMask = !canViewEin;
            _spouseSsnFormattedTextBox.CanEdit = einEditable;

            // The copy menu on search results is available only outside edit mode.
            _searchResultsView.ContextMenu = !enabled ? _copyContextMenu : null;

            var clientRowView = CurrentClientDataRowView;

            // Only for an existing client entering edit under a portal license. Field<int> throws
            // if either contact key is DBNull.
            if (enabled && dataService.License.IsPracticePortal && clientRowView != null && !AddingItem)
            {
                _clientSetupContactSetupControl.FixMappingErrors(
                    clientRowView.Row.Field<int>("contact_KEY"),
                    clientRowView.Row.Field<int>("billing__contact_KEY"));
                
                if (FirmSettings.Instance.OnlineBillPayEnabled)
                {
                    // The filter limits the bill pay mapping update to the current client's key.
                    var filter = Fields.ClientKey == clientRowView.Row.Field<int>("client_KEY");
                    Integration.Portal.OnlineBillPayOperation.UpdateClientAndPortalMappingAsync(
                            dataService,
                            filter,
                            false);
                }
            }

            // Runs after all the assignments above, so Digita locking overrides them; it only ever
            // sets ReadOnly to true.
            if (ServiceManager.IsDigita)
            {
                DisableDigitaIntegrationFields();
            }

            // The base class is notified last, after every child control has its new state.
            base.OnEditStateChanged(enabled);
        }

        /// <summary>
        /// Disable the non-editable fields along with digita integration
        /// </summary>
        private void DisableDigitaIntegrationFields()
        {
            // Leaves fields as they are unless Digita is active, a client is current and the
            // Digita client integration is enabled.
            if (!ServiceManager.IsDigita || CurrentClientDataRowView == null
                || !ServiceManager.DigitaServices.GetInstance<Practice.Integration.Digita.IDigitaClient>().IntegrationEnabled)
            {
                return;
            }

            // Rows.Find looks the contact up by the Contact table's primary key, using the
            // client's contact_KEY.
            DataRow contactRow = _clientSetupFacade.Tables["Contact"].Rows.Find(CurrentClientDataRowView["contact_KEY"]);
            // A DBNull id turns into an empty string through ToString, so only contacts with a
            // real Digita entity id get their fields locked.
            if (string.IsNullOrWhiteSpace((contactRow[ContactEntity.DigitaEntityId] ?? "").ToString()))
            {
                return;
            }

            _entityDropDownList.ReadOnly = true;
            _idEnhancedUltraTextEditor.ReadOnly = true;
            _sortUltraTextEditor.ReadOnly = true;

            _name1UltraTextEditor.ReadOnly = true;

            _individualFirstUltraTextEditor.ReadOnly = true;
            _individualLastUltraTextEditor.ReadOnly = true;
            _fyeUltraComboEditor.ReadOnly = true;
            _statusDropDownList.ReadOnly = true;
            _startDropDownCalendar.ReadOnly = true;
            _leftDropDownCalendar.ReadOnly = true;

            // entity_KEY is cast straight to the Digita EntityType enum. Name2 is locked only for
            // company, partnership, sole trade and estate clients; other types keep the value
            // OnEditStateChanged set.
            var entityType = (Integration.Digita.EntityType)CurrentClientDataRowView["entity_KEY"];
            if (entityType == Practice.Integration.Digita.EntityType.Company
                || entityType == Practice.Integration.Digita.EntityType.Partnership
                || entityType == Practice.Integration.Digita.EntityType.SoleTrade
                || entityType == Practice.Integration.Digita.EntityType.Estate)
            {
                _name2UltraTextEditor.ReadOnly = true;
            }
        }

        private void ResetClientNotesPanel()
        {
            // Does nothing without a binding manager and a current client, or while the memo tab
            // is hidden.
            if (_clientBindingManager == null || CurrentClientDataRowView == null)
            {
                return;
            }

            if (!_memoTabPage.Visible)
            {
                return;
            }

            var pathGroups = new List<DatasharingGroupModel>(PracticeDatasharingService.GetModels(ServiceManager.CurrentDataService));
            // The path group picker is shown only when there is more than one group; with zero or
            // one group the panel is hidden.
            if (pathGroups.Count > 1)
            {
                _datasharingPathPanel.Visible = true;
                _datasharingPathGroupControl.Models = pathGroups;
                // Unsubscribing before subscribing keeps repeated calls from attaching the handler
                // twice.
                _datasharingPathGroupControl.RowSelected -= _datasharingPathGroupControl_RowSelected;
                _datasharingPathGroupControl.RowSelected += _datasharingPathGroupControl_RowSelected;
                // Restores the stored key into the picker; with no stored key the picker keeps its
                // own selection.
                if (_clientNotePathGroupKey != null)
                {
                    _datasharingPathGroupControl.SelectedPathGroupKey = _clientNotePathGroupKey.Value;
                }
            }
            else
            {
                _datasharingPathPanel.Visible = false;
            }

            // The note control is rebuilt whether or not the picker is shown.
            ResetAndInitializeClientNoteControl();
        }

        /// <summary>
        /// The getter reads the picker's current selection, while the setter only stores the
        /// backing field used by ResetClientNotesPanel, so a value set here is not read back until
        /// the picker adopts it. It returns null when there is no picker or nothing is selected.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private int? ClientNotePathGroupKey
        {
            get
            {
                if (_datasharingPathGroupControl == null)
                {
                    return null;
                }

                var selectedPathGroupModel = _datasharingPathGroupControl.SelectedPathGroup;
                return selectedPathGroupModel?.PathGroupKey;
            }
            set { _clientNotePathGroupKey = value; }
        }

        /// <summary>
        /// Rebuilds the notes for the newly chosen group, then saves that choice in the settings
        /// under ClientNotePathGroupKeySettingName.
        /// </summary>
        private void _datasharingPathGroupControl_RowSelected(object sender, RowSelectedEventArgs e)
        {
            ResetAndInitializeClientNoteControl();

            _settings.SetInt32(ClientNotePathGroupKeySettingName, ClientNotePathGroupKey);
        }

        /// <summary>
        /// Note data is updated before the facade is cleared and again after the new row is loaded.
        /// The panel reset comes after base.OnLoadItem so it sees the loaded client. Always returns
        /// true.
        /// </summary>
        protected override bool OnLoadItem(int primaryKey, bool showMessage)
        {
            LoadingItem();

            // Clears the facade and the contact control's loaded links and custom fields so that
            // nothing from the previous client survives the refresh.
            _clientSetupFacade.ClearData();
            _clientSetupContactSetupControl.ClearLoadedLinksCustomFields();

            RefreshItemData(primaryKey, false);

            base.OnLoadItem(primaryKey, showMessage);

            LoadedItem();

            // Digita synchronization starts only after the new client is fully loaded.
            if (ServiceManager.IsDigita)
            {
                DigitaController.BeginSynchronize();
            }

            UpdateAllow(ServiceManager.CurrentAuthorization);

            return true;
        }

        private void LoadingItem()
        {
            UpdateClientNoteControlData();
        }

        private void LoadedItem()
        {
            UpdateClientNoteControlData();
            ResetClientNotesPanel();
        }

        private void UpdateClientNoteControlData()
        {
            // Does nothing until the note control exists and a client row is current; client_KEY
            // is cast straight to int.
            if(_clientNoteControl != null)
            {
                var dr = CurrentClientDataRowView;
                if (dr != null)
                {
                    int clientKey = (int)dr["client_KEY"];

                    ClientNoteControlUtilities.UpdateClientNoteData(_clientNoteControl, clientKey);
                }
            }
        }

        protected override string OnGetDeletePrompt()
        {
            var itemIdentifier = GetItemIdentifier();
            // Uses the client-specific prompt only when an identifier exists; a null or empty
            // identifier falls back to the base prompt.
            return
                !string.IsNullOrEmpty(itemIdentifier)
                    ? StringFormatter.Format(
                        SetupStrings.ClientSetupControl_ConfirmDeletePrompt,
                        new[]
                            {
                                 GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
                                itemIdentifier
                            })
                    : base.OnGetDeletePrompt();
        }

        protected override string OnGetAddInsufficientSecurityPrompt()
        {
            // This and the prompts that follow format a resource string with the glossary's
            // singular term for a client as the only argument.
            return StringFormatter.Format(
                SetupStrings.ClientSetupControl_InsufficientAddSecurityPrompt,
                new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular });
        }

        protected override string OnGetEditInsufficientSecurityPrompt()
        {
            //Client << Client Singular Term
            return StringFormatter.Format(
                SetupStrings.ClientSetupControl_InsufficientEditSecurityPrompt,
                new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular });
        }

        protected override string OnGetDeleteInsufficientSecurityPrompt()
        {
            return StringFormatter.Format(
                SetupStrings.ClientSetupControl_InsufficientDeleteSecurityPrompt,
                new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular });
        }

        protected override string OnGetSavePrompt()
        {
            return StringFormatter.Format(
                SetupStrings.ClientSetupControl_DoYouWantToSavePrompt,
                new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular });
        }

        protected override bool OnAdd()
        {
            // Adding needs the main tab edit role even when the user has the add role, because the
            // new row is filled on the main tab.
            if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(PracticeStaffPrivileges.CSP_Data_Client_Main_Edit))
            {
                MessageBox.Show(
                    FindForm(),
                    StringFormatter.Format(
                        SetupStrings.ClientSetupControl_MustHaveMainTabPrivilegesToAddClientPrompt,
                        new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular }),
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK);

                return false;
            }
            
            // Suspended while defaults are filled and switched back on near the end, so the
            // initial values go through without the facade tracking them as dirty.
            _clientSetupFacade.IsDirtySuspended = true;

            // A new row is added to both the list binding and the detail binding so that the
            // search list and the detail view stay in step.
            _clientListBindingManager.AddNew();
            _clientBindingManager.AddNew();

            var clientRowView = CurrentClientDataRowView;

            clientRowView["date_opened"] = DateTime.Today;
            clientRowView["contact_KEY"] = _clientSetupContactSetupControl.AddNewContact(ContactType.Client, null);

            // Read right after AddNew, so the new row must already carry a client_KEY; the cast
            // throws otherwise.
            var clientKey = (int)clientRowView["client_KEY"];

            // A new client is its own principal by default.
            clientRowView["principal__client_KEY"] = clientKey;

            var privileges = ServiceManager.CurrentAuthorization.Privileges;

            // A user who may add only in their own office (MOSS without MOSO) gets their office
            // set on the client, if they have one; otherwise the office is left empty.
            if (privileges.HasRole(PracticeStaffPrivileges.CSP_Data_Client_Add_MOSS)
                && !privileges.HasRole(PracticeStaffPrivileges.CSP_Data_Client_Add_MOSO))
            {
                if (ServiceManager.CurrentAuthorization.OfficeKey != null)
                    clientRowView["office_KEY"] = ServiceManager.CurrentAuthorization.OfficeKey;
            }

            var firmSettings = FirmSettings.Instance;

            // Billing defaults are copied from the firm settings at the moment of adding.
            clientRowView["invoice__report_definition_KEY"] = firmSettings.InvoiceReportDefinitionKey;
            clientRowView["statement__report_definition_KEY"] = firmSettings.StatementReportDefinitionKey;
            clientRowView["days_to_due_date"] = firmSettings.DaysToDueDate;
            clientRowView["assess_service_charge"] = firmSettings.AssessServiceCharge;
            clientRowView["service_charge_KEY"] = firmSettings.ServiceChargeKey;

            // The billing and preferred contacts default to the contact just created for the
            // client.
            clientRowView["billing__contact_KEY"] = clientRowView["contact_KEY"];
            clientRowView["preferred__contact_KEY"] = clientRowView["contact_KEY"];

            clientRowView["client_guid"] = Guid.NewGuid();

            // Commits the row before the engagement and links controls are bound to the new client
            // key.
            _clientBindingManager.EndCurrentEdit();

            _clientSetupFacade.ClearProjectTables();

            _engagementSetupControl.BindingContext = BindingContext;
            _engagementSetupControl.EngagementMember = "Client.FK_Engagement__Client";
            _engagementSetupControl.DataSource = _clientSetupFacade;
            // Binds through the Client-to-Engagement relation and creates one engagement for the
            // new client.
            _engagementSetupControl.AddNewEngagement(clientKey);

            _linksControl.SetDataSource(_clientSetupFacade, clientKey);

            // BeginInvoke defers the bill-to checkbox setup until the message loop runs it, after
            // OnAdd has returned.
            BeginInvoke(new InitializeBillToClientCheckEditorDelegate(InitializeBillToClientCheckEditor));

            _clientSetupFacade.IsDirtySuspended = false;

            FinishGoingIntoAddModeForSearchResults();

            ClearHistoryTab();
            return true;
        }

        /// <summary>
        /// Fire Events.
        /// </summary>
        /// <param name="e">Event Args</param>
        protected override void OnAdded(EventArgs e)
        {
            // Digita creation runs only after the base Added event. If it fails, the add is
            // undone.
            base.OnAdded(e);
            if (ServiceManager.IsDigita)
            {
                var success = DigitaController.New();
                if (!success)
                {
                    Undo();
                    return;
                }
            }
        }

        protected override void OnAdding(CancelEventArgs e)
        {
            // Checked before any row is created. Example: ClientsAllowed 50 with 50 existing
            // clients gives 50 <= 50, so the add is cancelled with the limit message.
            var clientsAllowed = ServiceManager.CurrentDataService.License.ClientsAllowed;

            if (clientsAllowed != 0) // 0 == unlimited; anything else is a license restriction
            {
                var querier = Integration.IntegrationDataFacade.QueryNumberExistingClients();

                if (clientsAllowed <= querier)
                {
                    MessageBox.Show(
                        FindForm(),
                        StringFormatter.Format(
                            SetupStrings.ClientSetupControl_NumberOfClientsExceedsTrialLimitErrorPrompt,
                            new[] {
                                Formatter.FormatInteger(
                                    clientsAllowed,
                                    Formatter.CurrentCulture,
                                    true),
                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural,
                                BrandManager.GetString("SalesRepPhone", Formatter.CurrentUICulture)
                            }),
                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.OK);

                    e.Cancel = true;

                    return;
                }
            }

            // Reached only when the limit allows the add, so a cancelled add never runs the base
            // OnAdding.
            base.OnAdding(e);
        }

        protected override bool OnEdit()
        {
            // Data sharing runs only when the base class accepted the switch to edit; the result
            // passes straight through.
            if (base.OnEdit())
            {
                if (DatasharingService.Enabled)
                {
                    PerformDataSharing(false);
                }
                return true;
            }
            return false;
        }

        protected override void OnSaving(CancelEventArgs e)
        {
            // Base validation runs first; the client checks below run only if it did not cancel.
            base.OnSaving(e);

            if (!e.Cancel)
            {
                // Contacts are filled in before the error checks so that filled values count when
                // the checks run.
                AutoFillContact();

                if(_clientSetupContactSetupControl.HasErrorsPreventingSave 
                    || _engagementSetupControl.HasErrorsPreventingSave
                    || _clientErrorProvider.HasErrors)
                {
                    // On any contact, engagement or client error the save stops and the tab
                    // holding the error is brought forward.
                    e.Cancel = true;
                    SetTabPageToTabWithErrors();
                }
                // Check for Estimated Target Date greater than a Project Target Date
                else if( !TelveTro.Practice.Presentation.Setup.ManageProjects.ProjectTargetDatesDialogs.CheckForConflictingTargetDates(this, _clientSetupFacade))
                {
                    e.Cancel = true;
                }
            }

            var dr = CurrentClientDataRowView;
            
            // The contact control's own save step runs last and only when nothing has cancelled
            // yet; its false return cancels the save.
            if (!e.Cancel && dr != null)
            {
                e.Cancel = !_clientSetupContactSetupControl.OnSaving(dr.Row);
            }
        }
        #endregion Protected Methods
    }
}
