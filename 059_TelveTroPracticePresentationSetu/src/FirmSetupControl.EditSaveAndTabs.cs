/*
 * Runs the firm setup screen's edit cycle: it gates editing, confirms and saves changes, undoes
 * them, and steers between tabs. OnEditStateChanged turns the current user's roles and license
 * state into ReadOnly or Enabled settings for each tab's editors. OnSaving checks the embedded
 * contact control, asks the user to confirm any change to the security flag, and cancels when
 * validation errors remain. OnSave works out which portal clients need bill pay remapping, saves
 * through _firmSetupFacade, and then either refreshes the dependent controls or routes errors to
 * controls and switches to a tab that has them. Dirty state reaches SetDirty from the facade and
 * from value-changed handlers, and _inOnUndo mutes those handlers while OnUndo reloads data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Office;
using TelveTro.Common.Security;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Core.Facade.OnlineBillPay;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Presentation.View;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinGrid;
using ServiceManager = TelveTro.PracticeSchema.ServiceManager;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Setup wizard for adding firm information.
    /// </summary>
    public partial class FirmSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        #region Public Methods

        /// <summary>
        /// Collapses the row that holds the control by setting that row's RowStyle height to zero.
        /// The row index returned by GetRow must have a matching entry in RowStyles.
        /// </summary>
        private static void HideTableLayoutRow(TableLayoutPanel tableLayout, Control control)
        {
            tableLayout.RowStyles[tableLayout.GetRow(control)].Height = 0;
        }

        #endregion Public Methods

        #region Protected Methods

        #region Control Event Handlers (Overrides)

        protected override void OnEditStateChanged(bool enabled)
        {
            // Every flag starts false, so in the designer the screen is fully read-only and the
            // service lookups below never run.
            Boolean hasFirmEditPrivileges = false;
            Boolean hasContactOfficeEditPrivileges = false;
            Boolean isStaffManagementEnabled = false;
            Boolean hasFirmEditEINPrivileges = false;
            Boolean hasFirmEINViewPrivileges = false;
            if (!DesignMode)
            {
                PrivilegesBase privilegesBase = ServiceManager.CurrentAuthorization.Privileges;
                hasFirmEditPrivileges = privilegesBase.HasRole(Privileges.CSP_Data_Firm_Edit);
                hasContactOfficeEditPrivileges = privilegesBase.HasRole(Privileges.CSP_Data_Contact_Office_Edit);
                // Staff management editing needs both the firm edit role and a staff management
                // license that has not expired.
                isStaffManagementEnabled = hasFirmEditPrivileges && !ServiceManager.CurrentDataService.License.IsStaffManagementExpired;
                // Both EIN flags also require firm edit. A user who has the EIN roles but not firm
                // edit therefore gets a read-only, masked EIN.
                hasFirmEditEINPrivileges = hasFirmEditPrivileges && privilegesBase.HasRole(Privileges.CSP_Data_Firm_EIN_Edit);
                hasFirmEINViewPrivileges = hasFirmEditPrivileges && privilegesBase.HasRole(Privileges.CSP_Data_Firm_EIN_View);
            }

            // Billing/AR follows the firm edit role, while benefits follow staff management. With
            // firm edit but an expired staff license, for example, firm fields are editable and
            // benefit fields are not.
            Boolean readOnly = !hasFirmEditPrivileges;
            Boolean readOnlyArBilling = !hasFirmEditPrivileges;
            Boolean readOnlyBenefits = !isStaffManagementEnabled;
            Boolean readOnlyBenYearEnd = readOnlyBenefits;

            // The contact control is gated only by the contact/office edit role, independently of
            // firm edit.
            _contactSetupControl.Enabled = hasContactOfficeEditPrivileges;
            _monitoredEventSetupControl.Enabled = hasFirmEditPrivileges;

            _name1UltraTextEditor.ReadOnly = readOnly;
            _name2UltraTextEditor.ReadOnly = readOnly;

            _currencySymbolUltraTextEditor.ReadOnly = readOnly;
            bool DebugModeDiagnosticsOn = ProgramInitializationHelpers.InDebugMode();
            // Decimal digits can be edited only when the firm is editable and the program runs in
            // debug mode; otherwise the editor stays read-only even for firm editors.
            _currencyDecimlDigitsUltraTextEditor.ReadOnly = readOnly || !DebugModeDiagnosticsOn;
           
            // User Preferences
            _requiredSheetApprovalExpenseUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            _requiredBillingApprovalUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            _requiredReceiptApprovalUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            _enableSecurityUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            _rememberLogonAllowedUltraCheckEditor.Enabled = hasFirmEditPrivileges;

            _createPortalForNewClientUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            _createPortalForNewProspectUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            _createPortalForNewStaffUltraCheckEditor.Enabled = hasFirmEditPrivileges;

            _requireProjectEntryUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            _separateZeroNumberUltraCheckEditor.Enabled = hasFirmEditPrivileges;

            // This checkbox is touched only for the "DPM" brand; for any other brand its Enabled
            // value is left as it was.
            if (BrandManager.BrandId == "DPM")
            {
                _digitaUsingContinuousSupplyUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            }

            _relieveNonBillableWipUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            _createFileCabinetUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            // The drawer control also depends on the checkbox's current state: with edit rights
            // but "create file cabinet" unchecked, it stays disabled.
            _fileCabinetDrawerControl.Enabled = hasFirmEditPrivileges && _createFileCabinetUltraCheckEditor.Checked;

            // Billing/AR
            _invoiceFormatDropDownList.ReadOnly = readOnlyArBilling;
            _daysUntilInvoiceDueUltraCalculatorDropDown.ReadOnly = readOnlyArBilling;
            _onlineBillPayEnabledUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            _creditCardUltraCheckEditor.Enabled = hasFirmEditPrivileges;

            _statementFormatDropDownList.ReadOnly = readOnlyArBilling;

            _assessServiceChargeUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            _integrationAllowedUltraCheckEditor.Enabled = hasFirmEditPrivileges;
            // The service charge list's read-only state depends on both the privilege and the
            // assess-service-charge checkbox.
            UpdateServiceChargeDropDownList(hasFirmEditPrivileges);
            _dunningMessage1UltraTextEditor.ReadOnly = readOnlyArBilling;
            _dunningMessage2UltraTextEditor.ReadOnly = readOnlyArBilling;
            _dunningMessage3UltraTextEditor.ReadOnly = readOnlyArBilling;
            _dunningMessage4UltraTextEditor.ReadOnly = readOnlyArBilling;
            _dunningMessage5UltraTextEditor.ReadOnly = readOnlyArBilling;
            _arTermsUltraTextEditor.ReadOnly = readOnlyArBilling;

            _benefitYearEndDropDownCalendar.ReadOnly = readOnlyBenYearEnd;
            _newBenefitYearButton.Enabled = isStaffManagementEnabled;
            _holidaysGrid.ReadOnlyTemplateOnBottom = readOnlyBenefits;

            _compTimeActiveCheckEditor.Enabled = isStaffManagementEnabled;
            _allowanceControl.ReadOnly = readOnlyBenefits;

            _compTimeActiveCheckEditor.Enabled = isStaffManagementEnabled;
            this.ChangeAllowanceControlState();

            _termAccessGrid.Enabled = hasFirmEditPrivileges;

            if (hasFirmEditPrivileges)
            {
                // Despite its name, this flag ends up true when the active control is outside the
                // selected tab, and also when there is no active control or no selected tab.
                bool currentControlOnSelectedTab = true;
                if (_firmTabControl.SelectedTab != null && this.ActiveControl != null)
                {
                    // This is negated so that a true value means focus must be moved into the tab.
                    currentControlOnSelectedTab = !IsDescendent(_firmTabControl.SelectedTab, this.ActiveControl);
                }

                // If the current control is not a child of the selected tab, move the focus to the tab
                if (currentControlOnSelectedTab && _firmTabControl.SelectedTab != null)
                {
                    // Focus moves only for firm editors, onto the next tab stop the form finds
                    // inside the selected tab page.
                    this.FindNextTabStop(this, _firmTabControl.SelectedTab).Focus();
                }
            }

            // The EIN is editable only with both firm edit and EIN edit. The mask is removed only
            // with EIN view, so a user with EIN edit but no EIN view can edit a masked value.
            _fedTaxIdFormattedTextBox.ReadOnly = (readOnly || !hasFirmEditEINPrivileges);
            _fedTaxIdFormattedTextBox.ApplyMask = !hasFirmEINViewPrivileges;
            _fedTaxIdFormattedTextBox.CanEdit = hasFirmEditEINPrivileges;
            // The base class receives the firm edit flag, not the incoming enabled argument, so
            // its edit state follows the user's role.
            base.OnEditStateChanged(hasFirmEditPrivileges);

            // The buttons are synced after the base call so they match the current dirty state.
            _enterButton.Enabled = this.IsDirty;
            _cancelButton.Enabled = this.IsDirty;
        }

        protected override void OnSaving(CancelEventArgs e)
        {
            // The base handler runs first; if it cancels, none of the checks below run.
            base.OnSaving(e);

            if (!e.Cancel)
            {
                // A failure in the embedded contact control cancels the save before the security
                // prompt is shown.
                if (!_contactSetupControl.OnSaving(null))
                {
                    e.Cancel = true;
                    return;
                }

                // The firm is taken from the first row of FirmTable, so that table must hold at
                // least one row here.
                DataRow firmRow = _firmSetupFacade.FirmTable.Rows[0];
                Boolean newSecurityEnabled = (Boolean)firmRow[FirmEntity.SecurityEnabled];
                Boolean originalSecurityEnabled = false;
                // An added row has no Original version, so a new firm counts as originally
                // unsecured; creating it with security on triggers the enabling prompt.
                if (firmRow.RowState != DataRowState.Added)
                {
                    originalSecurityEnabled = (Boolean)firmRow[FirmEntity.SecurityEnabled, DataRowVersion.Original];
                }

                // The prompt appears only when the security flag actually changes between the
                // original and current values.
                if (newSecurityEnabled != originalSecurityEnabled)
                {
                    GlossaryTerms glossaryTerms = GlossaryTerms.Instance;

                    string prompt;
                    if (newSecurityEnabled)
                    {
                        // Fills the enabling prompt with the glossary's singular firm term and the
                        // singular and plural staff terms, so custom terminology shows in the
                        // message.
                        prompt = StringFormatter.Format(SetupStrings.FirmSetupControl_EnablingFirmSecurityPrompt,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural);
                    }
                    else
                    {
                        prompt = StringFormatter.Format(SetupStrings.FirmSetupControl_DisablingFirmSecurityPrompt,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Plural);
                    }

                    // Because the two values differ, writing !newSecurityEnabled restores the
                    // original value. After a No, the save goes on with security unchanged rather
                    // than being cancelled.
                    DialogResult dialogResult = MessageBox.Show(this.FindForm(), prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.No)
                    {
                        DataRowView firmDataRow = CurrentFirmDataRow;
                        if (firmDataRow != null)
                        {
                            firmDataRow[FirmEntity.SecurityEnabled] = !newSecurityEnabled;
                        }
                    }
                }

                // The error check runs after the prompt; errors cancel the save and move the user
                // to a tab that shows them.
                if (_contactSetupControl.HasErrorsPreventingSave || _allowanceControl.HasErrors)
                {
                    e.Cancel = true;
                    this.SetTabPageToTabWithErrors();
                }
            }
        }

        protected override bool OnSave()
        {
            // Pending comp time and monitored event changes are pushed into the data before the
            // firm row's change state is read.
            this.PreSaveCompTimeAdjustments();
            _monitoredEventSetupControl.PrepareSave();
            DataRow firmRow = this.CurrentFirmDataRow.Row;
            // Whether bill pay was toggled and its new value are captured before Save is called;
            // the portal update after the save uses these values.
            bool onlineBillPayEnabledModified = DataSetTools.IsModified(firmRow, FirmEntity.OnlineBillPayEnabled);
            bool onlineBillPayEnabled = firmRow.Field<bool>(FirmEntity.OnlineBillPayEnabled);

            bool isDisabled = false;
            Expression restrictPortalOperationToBillingClients;
            var dataService = ServiceManager.CurrentDataService;
            if (onlineBillPayEnabledModified)
            {
                // When bill pay is toggled, the restriction covers every billing contact key that
                // belongs to a contact with a portal user. The contact keys are renamed to
                // BillingContactKey and every other column is dropped, so the In test compares
                // like with like.
                restrictPortalOperationToBillingClients = Fields.BillingContactKey.In(Entities.Contact
                    .Restrict(Fields.PortalUserKey.IsNotNull())
                    .Rename(Fields.ContactKey, Fields.BillingContactKey)
                    .DropAllBut(Fields.BillingContactKey));
                // isDisabled is true only when this save turns bill pay off.
                isDisabled = !onlineBillPayEnabled;
            }
            else
            {
                // Without a practice portal license, or with bill pay off, no restriction is built
                // (null). Otherwise it is limited to clients derived from the contacts changed in
                // this save.
                if (!dataService.License.IsPracticePortal || !onlineBillPayEnabled)
                    restrictPortalOperationToBillingClients = null;
                else
                    restrictPortalOperationToBillingClients = ContactSetupFacade.GetClientRestrictionFromChangedContacts(_firmSetupFacade.Tables[ContactEntity._TableName]);
            }


            // The portal mapping update runs only after a successful save, using the restriction
            // computed above.
            bool returnValue = _firmSetupFacade.Save();
            if (returnValue)
            {
                OnlineBillPayOperation.UpdateClientAndPortalMappingAsync(dataService, restrictPortalOperationToBillingClients, isDisabled);
                ListFacade.Instance.ResetLastModifiedTime();

                // Refresh all the other grids that contain data that this save
                // might have modified

                _monitoredEventSetupControl.RefreshData();
                // These refreshes reload data that the facade's save may have changed, so the
                // embedded controls and lookups show the stored values.
                _contactSetupControl.RefreshData();
                RefreshDashboardLayoutSearchTextBox(_homeDashboardLayoutSearchTextBox, DashboardLayoutType.Home);
                RefreshDashboardLayoutSearchTextBox(_firmDashboardLayoutSearchTextBox, DashboardLayoutType.Firm);
                RefreshDashboardLayoutSearchTextBox(_staffDashboardLayoutSearchTextBox, DashboardLayoutType.Staff);
                RefreshDashboardLayoutSearchTextBox(_clientDashboardLayoutSearchTextBox, DashboardLayoutType.Client);
                RefreshInvoiceReferenceNumberUltraCheckEditor();
                RefreshCompTimeAllowanceControls();

                // The dirty flag is cleared only on success, so a failed save leaves pending
                // changes and the enter/cancel buttons enabled.
                this.SetDirty(false);
            }
            else
            {
                // On failure, row and column errors in the facade's tables are pushed onto the
                // matching controls, and then a tab with errors is selected.
                _contactSetupControl.SetErrors();
                _monitoredEventSetupControl.SetErrors();

                if (_firmSetupFacade.FirmDashboardLayoutTable.HasErrors)
                {
                    this.SetDashboardLayoutErrors();
                }
                
                _allowanceControl.SetMaximumCarryoverError(_firmSetupFacade.Tables[BenefitEntity._TableName]);

                DataTable benefitFactorTable = _firmSetupFacade.Tables[BenefitFactorEntity._TableName];
                if (benefitFactorTable.HasErrors)
                {
                    // Only the first benefit factor row's Factor column error is shown on the
                    // allowance factor editor.
                    DataRow benefitFactorRow = benefitFactorTable.Rows[0];
                    _firmErrorProvider.SetError(_allowanceFactorDropDownCalculator, benefitFactorRow.GetColumnError(BenefitFactorEntity.Factor));
                }

                SetTabPageToTabWithErrors();
            }

            // The term grid is redrawn whether or not the save succeeded, so its display matches
            // the current rows and errors.
            _termAccessGrid.DisplayLayout.Bands[0].Layout.Rows.Refresh(RefreshRow.RefreshDisplay);
            return returnValue;
        }

        protected override bool OnUndo()
        {
            // _inOnUndo stops Control_ValueChanged from marking the screen dirty while the reloads
            // below raise value-changed events. It is reset only after SetDirty(false).
            _inOnUndo = true;
            _firmSetupFacade.Undo();
            _contactSetupControl.RefreshData();
            _monitoredEventSetupControl.RefreshData();
            LoadObservedHolidays();
            // Each dashboard search box's error is cleared before its key is reloaded, so errors
            // from a failed save do not survive the undo.
            _firmErrorProvider.SetError(_homeDashboardLayoutSearchTextBox, string.Empty);
            RefreshDashboardLayoutSearchTextBox(_homeDashboardLayoutSearchTextBox, DashboardLayoutType.Home);
            _firmErrorProvider.SetError(_firmDashboardLayoutSearchTextBox, string.Empty);
            RefreshDashboardLayoutSearchTextBox(_firmDashboardLayoutSearchTextBox, DashboardLayoutType.Firm);
            _firmErrorProvider.SetError(_staffDashboardLayoutSearchTextBox, string.Empty);
            RefreshDashboardLayoutSearchTextBox(_staffDashboardLayoutSearchTextBox, DashboardLayoutType.Staff);
            _firmErrorProvider.SetError(_clientDashboardLayoutSearchTextBox, string.Empty);
            RefreshDashboardLayoutSearchTextBox(_clientDashboardLayoutSearchTextBox, DashboardLayoutType.Client);
            RefreshInvoiceReferenceNumberUltraCheckEditor();
            _allowanceControl.SetMaximumCarryoverError(_firmSetupFacade.Tables[BenefitEntity._TableName]);

            this.SetDirty(false);
            _inOnUndo = false;
            // Unlike the RefreshDisplay used after saving, ReloadData makes the term grid fetch
            // the reverted rows again.
            _termAccessGrid.DisplayLayout.Bands[0].Layout.Rows.Refresh(RefreshRow.ReloadData);

            // The fixed radio button is checked only when exactly one benefit factor row exists:
            // with 1 row it is true, with 0 or 2 rows it is false.
            _allowanceFactorFixedRadioButton.Checked = _firmSetupFacade.Tables[BenefitFactorEntity._TableName].Rows.Count == 1;

            return base.OnUndo();
        }

        protected override bool OnEndCurrentEdit()
        {
            // Pending edits in the contact control are committed before the base ends the screen's
            // own edit.
            _contactSetupControl.EndCurrentEdit();
            return base.OnEndCurrentEdit();
        }



        protected override bool OnCancelCurrentEdit()
        {
            // The comp time allowance controls are refreshed before the contact and base edits are
            // cancelled.
            this.RefreshCompTimeAllowanceControls();
            _contactSetupControl.CancelCurrentEdit();
            return base.OnCancelCurrentEdit();
        }

        #endregion //Control Event Handlers (Overrides)

        public override void HandleUserPreferences()
        {
            base.HandleUserPreferences();
            UserPreferences instance = UserPreferences.Instance;
            // When Enter acts as Tab, the multi-line dunning and terms editors do not accept
            // Return, so Enter moves focus instead of inserting a line break.
            _dunningMessage1UltraTextEditor.AcceptsReturn = !instance.EnterAsTab;
            _dunningMessage2UltraTextEditor.AcceptsReturn = !instance.EnterAsTab;
            _dunningMessage3UltraTextEditor.AcceptsReturn = !instance.EnterAsTab;
            _dunningMessage4UltraTextEditor.AcceptsReturn = !instance.EnterAsTab;
            _dunningMessage5UltraTextEditor.AcceptsReturn = !instance.EnterAsTab;
            _arTermsUltraTextEditor.AcceptsReturn = !instance.EnterAsTab;
        }
        #endregion //Protected Methods

        #region Properties

        private DataRowView CurrentFirmDataRow
        {
            // Null when the binding manager's current item is not a DataRowView, for example when
            // no row is bound.
            get { return _firmBindingManager.Current as DataRowView; }
        }

        #endregion //Properties

        #region Private Methods
        /// <summary>
        /// Positions the contact data.
        /// </summary>
        private void PositionContactData()
        {
            //Get office
            Int32 officeKey = (Int32)_firmSetupFacade.FirmTable.Rows[0][FirmEntity.OfficeKey];
            // Finds the office rows whose key matches the firm's office key; the loop uses only
            // the first match. With no match, ContactKey keeps its previous value.
            DataRow[] officeRows = _firmSetupFacade.OfficeTable.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", OfficeEntity.OfficeKey, officeKey));

            foreach (DataRow officeRow in officeRows)
            {
                _contactSetupControl.ContactKey = (Int32)officeRow[OfficeEntity.ContactKey];
                break;
            }
        }

        private void SetDashboardLayoutErrors()
        {
            // Each dashboard layout row shows its row error if it has one; otherwise it shows the
            // first non-empty column error found by scanning the columns in order.
            foreach (DataRow dashboardLayoutRow in _firmSetupFacade.FirmDashboardLayoutTable.Select())
            {
                string errorText = dashboardLayoutRow.RowError;
                if (errorText.Length <= 0)
                {
                    foreach (DataColumn dashboardLayoutColumn in _firmSetupFacade.FirmDashboardLayoutTable.Columns)
                    {
                        errorText = dashboardLayoutRow.GetColumnError(dashboardLayoutColumn);
                        if (errorText.Length > 0) break;
                    }
                }

                SearchUltraTextEditor searchUltraTextEditor = null;
                // Only the Home, Firm, Staff and Client layout types map to a search box; rows of
                // any other type are skipped.
                switch ((DashboardLayoutType)dashboardLayoutRow[FirmDashboardLayoutEntity.DashboardLayoutTypeKey])
                {
                    case DashboardLayoutType.Home:
                        searchUltraTextEditor = _homeDashboardLayoutSearchTextBox;
                        break;

                    case DashboardLayoutType.Firm:
                        searchUltraTextEditor = _firmDashboardLayoutSearchTextBox;
                        break;

                    case DashboardLayoutType.Staff:
                        searchUltraTextEditor = _staffDashboardLayoutSearchTextBox;
                        break;

                    case DashboardLayoutType.Client:
                        searchUltraTextEditor = _clientDashboardLayoutSearchTextBox;
                        break;
                }

                if (searchUltraTextEditor != null)
                {
                    _firmErrorProvider.SetError(searchUltraTextEditor, errorText);
                }
            }
        }

        private bool CheckTabPageForErrors(Control tabPage)
        {
            // The contact, benefits, term and event tabs are checked through their own controls or
            // data tables. Any other tab is checked by asking the error provider about the
            // controls on it.
            if (tabPage == _contactInfoTabPage)
            {
                return _contactSetupControl.HasErrors;
            }
            else if (tabPage == _benefitsTabPage)
            {
                return _firmSetupFacade.Tables[ObservedHolidayEntity._TableName].HasErrors ||
                    _firmSetupFacade.Tables[BenefitFactorEntity._TableName].HasErrors ||
                    _firmSetupFacade.Tables[BenefitEntity._TableName].HasErrors;
            }
            else if (tabPage == _termTabPage)
            {
                return _firmSetupFacade.Tables[TermEntity._TableName].HasErrors;
            }
            else if (tabPage == _eventTab)
            {
                return _monitoredEventSetupControl.HasErrors;

            }
            else if (_firmErrorProvider.CheckForErrors(tabPage))
            {
                return true;
            }

            return false;
        }

        private void SetTabPageToTabWithErrors()
        {
            // The current tab is kept if it has errors. Otherwise the first other tab with errors,
            // in tab order, is selected and focused; if there is none, the selection is left
            // unchanged.
            if (!CheckTabPageForErrors(_firmTabControl.SelectedTab))
            {
                foreach (TabPage checkTabPage in _firmTabControl.TabPages)
                {
                    if ((checkTabPage != _firmTabControl.SelectedTab) &&
                        CheckTabPageForErrors(checkTabPage))
                    {
                        _firmTabControl.SelectedTab = checkTabPage;
                        checkTabPage.Focus();
                        break;
                    }
                }
            }
        }

        private void UpdateServiceChargeDropDownList(Boolean enabled)
        {
            // The list is editable only when the assess checkbox is checked and the user has edit
            // rights. TabStop follows the checkbox alone, so a checked box without edit rights
            // gives a read-only list that still takes tab focus.
            _serviceChargeDropDownList.ReadOnly = !_assessServiceChargeUltraCheckEditor.Checked || !enabled;
            _serviceChargeDropDownList.TabStop = _assessServiceChargeUltraCheckEditor.Checked;
        }

        private void UpdateTabs()
        {
            // Inside the Visual Studio environment, tab pages are not removed and no services are
            // queried.
            if (ZenlelixEnvironment.InVisualStudio)
            {
                return;
            }

            IDataService dataService = ServiceManager.CurrentDataService;
            PracticeLicenseData license = dataService.License;
            PrivilegesBase privilegesBase = dataService.Authorization.Privileges;
            if (!privilegesBase.HasRole(Privileges.CSP_Data_Contact_Office_View))
            {
                // Removed tabs are gone from TabPages, so ActivateTab checks membership before
                // selecting one and the tab-error search skips them.
                _firmTabControl.TabPages.Remove(_contactInfoTabPage);
            }

            if (!license.IsStaffManagementEnabled)
            {
                _firmTabControl.TabPages.Remove(_benefitsTabPage);
            }
        }

        private static void RefreshFormatDropDown(UltraGridBase dropDownList, ReportType reportType)
        {
            // The list's DataSource must be a DataSet that holds a report definition table.
            DataTable reportDefinitonDropDownListTable = ((DataSet)dropDownList.DataSource).Tables[ReportDefinitionEntity._TableName];
            // Fetches fresh report definitions filtered by report type. The local table first
            // drops rows no longer returned, matched by key, and then merges the fetched rows so
            // edits and additions appear.
            DataTable refreshedReportDefinitionTable = ServiceManager.CurrentDataService.Get(ReportDefinitionEntity._TableName, null, NameValuePair.Build("report_type_KEY", reportType)).Tables[ReportDefinitionEntity._TableName];
            if (reportDefinitonDropDownListTable != null && refreshedReportDefinitionTable != null)
            {
                SetupFacade.RemoveDeletedRows(reportDefinitonDropDownListTable, refreshedReportDefinitionTable,
                    ReportDefinitionEntity.ReportDefinitionKey, String.Empty);

                reportDefinitonDropDownListTable.DataSet.Merge(refreshedReportDefinitionTable);
            }
        }

        private void RefreshDashboardLayoutSearchTextBox(SearchUltraTextEditor dashboardLayoutSearchTextBox, DashboardLayoutType dashboardLayoutType)
        {
            dashboardLayoutSearchTextBox.Key = _firmSetupFacade.GetDashboardLayoutKey(dashboardLayoutType);
        }

        private void RefreshInvoiceReferenceNumberUltraCheckEditor()
        {
            DataRowView firmDataRowView = this.CurrentFirmDataRow;
            if (firmDataRowView != null)
            {
                // The checkbox is checked whenever the firm has a non-empty invoice reference
                // number layout; a null or empty layout unchecks it.
                _enableInvoiceReferenceNumberUltraCheckEditor.Checked =
                    !string.IsNullOrEmpty(firmDataRowView.Row.Field<string>(FirmEntity.InvoiceReferenceNumberLayout));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the integration allowed check box from whether integration is enabled for the current firm.
        /// </summary>
        private void ItemChanged()
        {
            // The skip flag is held true only for the duration of the using block, around the
            // programmatic Checked assignment.
            using (_skipCheckedChanged.BoundTo(true))
            {
                _integrationAllowedUltraCheckEditor.Checked = FirmIntegration.IsIntegrationEnabledForCurrentFirm(ServiceManager.CurrentDataService);
            }
        }

        /// <summary>
        /// Opens the secure pay manage account URL.
        /// </summary>
        private void OpenSecurePayManageAccountUrl()
        {
            OnlineBillPayService onlineBillpayService = new OnlineBillPayService(ServiceManager.CurrentDataService.License.FirmId);

            string secureUrl = onlineBillpayService.SecurePayManageAccountUrl;

            string response = SecurePayBrowser.Instance.OpenConfigureSecurePayBrowserProcess(secureUrl);

            // The browser call's response is shown as an information box only when it is
            // non-empty.
            if (!string.IsNullOrEmpty(response))
            {
                MessageBox.Show(this.FindForm(),response, BrandManager.GetProductName(Formatter.CurrentUICulture),MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void LoadObservedHolidays()
        {
            // With current year checked, the benefit year begin and end values are passed on;
            // either one becomes null if it is not a DateTime. Unchecked, both bounds are null.
            if (_currentYearUltraCheckEditor.Checked)
            {
                _firmSetupFacade.LoadObservedHolidays(_benefitYearBeginDropDownCalendar.Value as DateTime?,
                    _benefitYearEndDropDownCalendar.Value as DateTime?);
            }
            else
            {
                _firmSetupFacade.LoadObservedHolidays(null, null);
            }
        }
        private void ActivateTab(FirmSetupControlTab tabSelectedIndex)
        {
            TabPage tabPageToSelect;
            // Unknown tab values fall back to the main tab.
            switch (tabSelectedIndex)
            {
                case FirmSetupControlTab.Main:
                    tabPageToSelect = _mainTabPage;
                    break;
                case FirmSetupControlTab.Terminology:
                    tabPageToSelect = _termTabPage;
                    break;
                case FirmSetupControlTab.Notification:
                    tabPageToSelect = _eventTab;
                    break;
                case FirmSetupControlTab.ContactInfo:
                    tabPageToSelect = _contactInfoTabPage;
                    break;
                case FirmSetupControlTab.Preferences:
                    tabPageToSelect = _preferencesTabPage;
                    break;
                case FirmSetupControlTab.BillingAccountsReceivable:
                    tabPageToSelect = _billingARTabPage;
                    break;
                case FirmSetupControlTab.Benefit:
                    tabPageToSelect = _benefitsTabPage;
                    break;
                default:
                    tabPageToSelect = _mainTabPage;
                    break;
            }
            // A tab removed by UpdateTabs is not contained, so asking for it leaves the current
            // selection unchanged.
            if (_firmTabControl.Contains(tabPageToSelect))
            {
                _firmTabControl.SelectTab(tabPageToSelect);
            }
        }

        /// <summary>
        /// This is the inverse of ActivateTab's mapping; the main tab and any unmapped selection,
        /// including none, return Main.
        /// </summary>
        private FirmSetupControlTab GetSelectedTab()
        {
            if (_firmTabControl.SelectedTab == _termTabPage)
            {
                return FirmSetupControlTab.Terminology;
            }
            if (_firmTabControl.SelectedTab == _eventTab)
            {
                return FirmSetupControlTab.Notification;
            }
            if(_firmTabControl.SelectedTab == _contactInfoTabPage)
            {
                return FirmSetupControlTab.ContactInfo;
            }
            if (_firmTabControl.SelectedTab == _preferencesTabPage)
            {
                return FirmSetupControlTab.Preferences;
            }
            if (_firmTabControl.SelectedTab == _billingARTabPage)
            {
                return FirmSetupControlTab.BillingAccountsReceivable;
            }
            if (_firmTabControl.SelectedTab == _benefitsTabPage)
            {
                return FirmSetupControlTab.Benefit;
            }
            return FirmSetupControlTab.Main;
        }
        #endregion

        #region Event Handlers
        private void FirmSetupFacade_IsDirtyChanged(object sender, EventArgs e)
        {
            // Mirrors the facade's dirty state onto the control, which in turn updates the enter
            // and cancel buttons.
            this.SetDirty(_firmSetupFacade.IsDirty);
        }

        private void Control_ValueChanged(object sender, EventArgs e)
        {
            // Value changes caused by OnUndo's reloads are ignored, so undo does not leave the
            // screen dirty.
            if (!_inOnUndo)
            {
                this.SetDirty(true);
            }
        }

        private void FirmSetupControl_IsDirtyChanged(object sender, EventArgs e)
        {
            _enterButton.Enabled = this.IsDirty;
            _cancelButton.Enabled = this.IsDirty;
        }

        private void HeaderChanged(object sender, EventArgs e)
        {
            // The header shows the first name line, and the change also marks the screen dirty
            // unless an undo is in progress.
            _headerLabel.Text = _name1UltraTextEditor.Text;
            this.Control_ValueChanged(sender, e);
        }
        #endregion
    }
}
