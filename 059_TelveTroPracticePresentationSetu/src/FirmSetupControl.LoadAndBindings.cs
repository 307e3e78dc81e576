using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
	partial class FirmSetupControl
	{
        /// <summary>
        /// Reloads the facade, passing whether unsaved changes exist, then re-syncs every derived
        /// control. The dirty flag is cleared last, because these refresh steps write into bound
        /// controls.
        /// </summary>
        public void RefreshData()
        {
            _firmSetupFacade.Load(IsDirty);
            LoadObservedHolidays();
            _contactSetupControl.RefreshData();
            _monitoredEventSetupControl.RefreshData();
            PositionContactData();
            RefreshDashboardLayoutSearchTextBox(_homeDashboardLayoutSearchTextBox, DashboardLayoutType.Home);
            RefreshDashboardLayoutSearchTextBox(_firmDashboardLayoutSearchTextBox, DashboardLayoutType.Firm);
            RefreshDashboardLayoutSearchTextBox(_staffDashboardLayoutSearchTextBox, DashboardLayoutType.Staff);
            RefreshDashboardLayoutSearchTextBox(_clientDashboardLayoutSearchTextBox, DashboardLayoutType.Client);
            RefreshInvoiceReferenceNumberUltraCheckEditor();
            RefreshFormatDropDown(_invoiceFormatDropDownList, ReportType.Invoice);
            RefreshFormatDropDown(_statementFormatDropDownList, ReportType.Statement);
            // Makes the term grid run its per-row initialization again against the reloaded data.
            _termAccessGrid.DisplayLayout.Bands[0].Layout.Rows.Refresh(RefreshRow.FireInitializeRow);
            RefreshCompTimeAllowanceControls();
            SetDirty(false);
        }

        public override void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.GetLinkInfo(setupLinkInfo);
            // The active term row and the selected tab are recorded so that SetLinkInfo can
            // restore both.
            setupLinkInfo.ListActiveRow= _termAccessGrid.ActiveRow;
            setupLinkInfo.TabSelectedIndex = (int)GetSelectedTab();
        }

        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);
            DoubleSetupControl.ActivateRow(setupLinkInfo, _termAccessGrid);
            // The tab is activated through BeginInvoke, so this happens after the current call
            // returns.
            BeginInvoke(new ActivateTabDelegate(ActivateTab), (FirmSetupControlTab)setupLinkInfo.TabSelectedIndex);
        }

        protected override string OnGetAddInsufficientSecurityPrompt()
        {
            return StringFormatter.Format(SetupStrings.FirmSetupControl_InsufficientAddPrivilegesPrompt, 
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular);
        }

        protected override string OnGetEditInsufficientSecurityPrompt()
        {
            return StringFormatter.Format(SetupStrings.FirmSetupControl_InsufficientEditPrivilegesPrompt,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular);
        }

        protected override string OnGetSavePrompt()
        {
            return StringFormatter.Format(SetupStrings.FirmSetupControl_DoYouWantToSaveChangesPrompt,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Firm).Singular);
        }

        /// <summary>
        /// Precedence is: the row error, then an empty prompt when a tab page reports errors, then
        /// the column error, then the base prompt.
        /// </summary>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            string rowError = _firmSetupFacade.GetRowError();
            if (rowError.Length <= 0)
            {
                if (_firmTabControl.TabPages.Cast<TabPage>().Any(CheckTabPageForErrors))
                {
                    // rowError is empty here, so an empty prompt is returned whenever a tab page
                    // reports errors.
                    return rowError;
                }

                rowError = _firmSetupFacade.GetColumnError();
                if (rowError.Length <= 0)
                {
                    rowError = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }

            return rowError;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateTabs();
            // Nothing below runs in the designer, where there is no data service or authorization.
            if (!DesignMode)
            {
                SetItemTableName(FirmEntity._TableName);
                _firmSetupFacade.Initialize();

                if (ServiceManager.IsDigita)
                {
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _contactSetupOptionsHeaderLabel);
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _phonenumberFormatLabel);
                }

                _phonenumberFormatDropDownList.DropDownStyle = UltraComboStyle.DropDownList;
                _phonenumberFormatDropDownList.AllowPopupMenu = false;
                _phonenumberFormatDropDownList.DataSource = _phonenumberFormatList;
                _phonenumberFormatDropDownList.DisplayMember = "Key";
                _phonenumberFormatDropDownList.ValueMember = "Value";
                // Data members in this file take the form "table.column", built from the entity
                // constants, so the bindings follow the current Firm row of the facade.
                _phonenumberFormatDropDownList.DataBindings.Add("Value", _firmSetupFacade,
                    StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
                    FirmEntity.PhoneNumberFormat));

                PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
                bool isPortal = ServiceManager.CurrentDataService.License.IsPracticePortal;
                bool isFileCabinetEnabled = FileCabinet.ReadAccessAvailable;

                // This brand never shows online bill pay, even with a portal license.
                if (BrandManager.BrandId == "DPM")
                {
                    _onlineBillPayEnabledUltraCheckEditor.Visible = false;
                }

                // Without a portal license the portal and bill-pay controls are hidden and their
                // rows collapsed. Their bindings further down are only added when isPortal is
                // true, so these controls stay unbound.
                if(!isPortal)
                {
                    _createPortalForNewProspectUltraCheckEditor.Visible = false;
                    _createPortalForNewClientUltraCheckEditor.Visible = false;
                    _createPortalForNewStaffUltraCheckEditor.Visible = false;
                    _onlineBillPayEnabledUltraCheckEditor.Visible = false;
                    _securePayRequiredLinkLabel.Visible = false;
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _createPortalForNewProspectUltraCheckEditor);
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _createPortalForNewClientUltraCheckEditor);
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _createPortalForNewStaffUltraCheckEditor);
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _onlineBillPayEnabledUltraCheckEditor);
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _securePayRequiredLinkLabel);
                }

                bool projectManagementIsEnabled = ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;

                if (BrandManager.BrandId == "DT" || BrandManager.BrandId == "DPM")
                {
                    _achUltraCheckEditor.Visible = false;
                    _creditCardUltraCheckEditor.Visible = false;
                    _setupCSPaymentAccountLinkLabel.Visible = false;
                    _securePayRequiredLinkLabel.Visible = false;
                }

                if (BrandManager.BrandId == "DPM")
                {
                    _integrationAllowedUltraCheckEditor.Visible = false;
                    _integrationOptionsHeaderLabel.Visible = false;
                    if(projectManagementIsEnabled)
                    {
                        // Integration options are hidden for this brand, so the project-entry
                        // header and check box move into their cells, and the header spans 8
                        // columns.
                        _topPreferenceTableLayoutPanel.SetCellPosition(_requireProjectEntryHeaderLabel, _topPreferenceTableLayoutPanel.GetCellPosition(_integrationOptionsHeaderLabel));
                        _topPreferenceTableLayoutPanel.SetCellPosition(_requireProjectEntryUltraCheckEditor, _topPreferenceTableLayoutPanel.GetCellPosition(_integrationAllowedUltraCheckEditor));
                        _topPreferenceTableLayoutPanel.SetColumnSpan(_requireProjectEntryHeaderLabel, 8);
                    }
                    else
                    {
                        // Without project management the project-entry rows are collapsed instead.
                        HideTableLayoutRow(_topPreferenceTableLayoutPanel, _requireProjectEntryUltraCheckEditor);
                        HideTableLayoutRow(_topPreferenceTableLayoutPanel, _requireProjectEntryHeaderLabel);
                    }

                    _digitaUsingContinuousSupplyUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
                                    StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
                                    FirmEntity.DigitaUsingContinuousSupply));
                }

                //Let's check to see if PM is enabled 
                if (!projectManagementIsEnabled)
                {
                    _requireProjectEntryUltraCheckEditor.Visible = false;
                    _requireProjectEntryHeaderLabel.Visible = false;
                    // With project entry hidden, the integration header takes the full 8-column
                    // width.
                    _topPreferenceTableLayoutPanel.SetColumnSpan(_integrationOptionsHeaderLabel,8);
                }

                //Let's check to see if File Cabinet is enabled
                if (!isFileCabinetEnabled)
                {
                    // The file cabinet controls are collapsed here. Their bindings are added
                    // further down only when file cabinet read access is available.
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _createFileCabinetUltraCheckEditor);
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _fileCabinetDataLocationLabel);
                    _createFileCabinetUltraCheckEditor.Visible = false;
                    _fileCabinetDrawerControl.Visible = false;
                    _fileCabinetDataLocationLabel.Visible = false;
                }
                

                //Check to see if user has setup access
                if (!privileges.HasRole(Privileges.CSP_Setup_UserPref))
                {
                    _userPreferenceLabel.Visible = false;
                    _userPreferencesUltraButton.Visible = false;
                }

                //Let's only show client preferences if the data file or the portal account is set up
                if (!(isPortal || isFileCabinetEnabled))
                {
                    _clientSetupOptionsHeaderLabel.Visible = false;
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _clientSetupOptionsHeaderLabel);
                }

                // The EIN is masked unless the user holds the EIN view role.
                _fedTaxIdFormattedTextBox.ApplyMask = !privileges.HasRole(Privileges.CSP_Data_Firm_EIN_View);
               
                // The binding managers are taken, and their events attached, before the first
                // Load, so the handlers see the loaded Firm row.
                _firmBindingManager = (CurrencyManager) BindingContext[_firmSetupFacade, FirmEntity._TableName];
                _officeBindingManager = BindingContext[_firmSetupFacade, "Office.FK_Firm__Office"];
                _benefitBindingManager = BindingContext[_firmSetupFacade, BenefitEntity._TableName];
                _firmBindingManager.CurrentChanged += _firmBindingManager_CurrentChanged;
                _firmBindingManager.ItemChanged += _firmBindingManager_ItemChanged;
                // Load the Firm info
                _firmSetupFacade.Load(false);
                DataBindingManagers.Add(_firmBindingManager);
                DataBindingManagers.Add(_officeBindingManager);
                DataBindingManagers.Add(_benefitBindingManager);

                // Special logic to turn off Term tab for Garrirel
                if (BrandManager.BrandId == "DT")
                    _firmTabControl.TabPages.Remove(_termTabPage);
                else
                {
                    _termBindingManager = BindingContext[_firmSetupFacade, TermEntity._TableName];
                    DataBindingManagers.Add(_termBindingManager);
                }

                    #region Data Bindings
                    _name1UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.Name1));

				_name2UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.Name2));

				_fedTaxIdFormattedTextBox.DataBindings.Add("SavedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.FederalTin));

				_currencySymbolUltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.CurrencySymbol));

				_currencyDecimlDigitsUltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.CurrencyDecimalDigits));

				// Currency decimal digits can be seen and reached by Tab only in debug mode.
				bool inDebugMode = ProgramInitializationHelpers.InDebugMode();
				_currencyDecimalDigitsCaptionLabel.Visible = inDebugMode;
				_currencyDecimlDigitsUltraTextEditor.TabStop = inDebugMode;
				_currencyDecimlDigitsUltraTextEditor.Visible = inDebugMode;

				// Contact data
				_contactSetupControl.Datasource = _firmSetupFacade;
				// The contact data is positioned again once the contact control has its data
				// source.
				PositionContactData();

				_requiredSheetApprovalExpenseUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.RequireSheetApproval));

				_requiredBillingApprovalUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.RequireBillingApproval));

				_requiredReceiptApprovalUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.RequireReceiptApproval));

				_enableSecurityUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.SecurityEnabled));

				_rememberLogonAllowedUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.RememberLogonAllowed));

				_requireProjectEntryUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.RequireEntryProject));

				if (isPortal)
				{
					_createPortalForNewClientUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
							FirmEntity.CreatePortalsForNewClients));

					_createPortalForNewProspectUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
							FirmEntity.CreatePortalsForNewProspects));

					_createPortalForNewStaffUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
							FirmEntity.CreatePortalsForNewStaff));
				}

				if (isFileCabinetEnabled)
				{
					_createFileCabinetUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
							FirmEntity.CreateFileCabinetFolderForNewClients));

					// Databind using the enum setter ie SelectedDataLocationSerializableValue
					_fileCabinetDataLocationBinding = new Binding("SelectedDataLocationSerializableValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
							FirmEntity.FileCabinetDataLocationForNewClients));

					_fileCabinetDrawerControl.DataBindings.Add(_fileCabinetDataLocationBinding);

					_fileCabinetDrawerControl.DataBindings.Add("Enabled", _createFileCabinetUltraCheckEditor,
						"Checked");
				}

				// These are pick-only lists: no additions and only listed definitions are
				// accepted. MaxLength follows the precision of the description column.
				_invoiceFormatDropDownList.DropDownStyle = UltraComboStyle.DropDownList;
				_invoiceFormatDropDownList.AllowAdd = false;
				_invoiceFormatDropDownList.AllowPopupMenu = false;
				_invoiceFormatDropDownList.AllowShrinkingList = false;
				_invoiceFormatDropDownList.DisplayMember = ReportDefinitionEntity.Description;
				_invoiceFormatDropDownList.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
				_invoiceFormatDropDownList.RequireValidEntry = true;
				_invoiceFormatDropDownList.ValueMember = ReportDefinitionEntity.ReportDefinitionKey;

				_invoiceFormatDropDownList.DataMember = ReportDefinitionEntity._TableName;
				// Each list is filled with just the report definitions of its own report type,
				// invoice or statement.
				_invoiceFormatDropDownList.DataSource = ServiceManager.CurrentDataService.Get(
					ReportDefinitionEntity._TableName,
					null,
					NameValuePair.Build(ReportDefinitionEntity.ReportTypeKey, ReportType.Invoice));


				_statementFormatDropDownList.DropDownStyle = UltraComboStyle.DropDownList;
				_statementFormatDropDownList.AllowAdd = false;
				_statementFormatDropDownList.AllowPopupMenu = false;
				_statementFormatDropDownList.AllowShrinkingList = false;
				_statementFormatDropDownList.DisplayMember = ReportDefinitionEntity.Description;
				_statementFormatDropDownList.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
				_statementFormatDropDownList.RequireValidEntry = true;
				_statementFormatDropDownList.ValueMember = ReportDefinitionEntity.ReportDefinitionKey;

				_statementFormatDropDownList.DataMember = ReportDefinitionEntity._TableName;
				_statementFormatDropDownList.DataSource = ServiceManager.CurrentDataService.Get(
					ReportDefinitionEntity._TableName,
					null,
					NameValuePair.Build(ReportDefinitionEntity.ReportTypeKey, ReportType.Statement));

				DropDownListManagerBase.Instance.Configure(_serviceChargeDropDownList,
					ServiceChargeEntity._TableName, true);

				// The layout type filter is set before each refresh, so every search box looks up
				// layouts of its own type only.
				_homeDashboardLayoutSearchTextBox.FilterDashboardLayoutTypeKey = (int)DashboardLayoutType.Home;
				RefreshDashboardLayoutSearchTextBox(_homeDashboardLayoutSearchTextBox, DashboardLayoutType.Home);

				_firmDashboardLayoutSearchTextBox.FilterDashboardLayoutTypeKey = (int)DashboardLayoutType.Firm;
				RefreshDashboardLayoutSearchTextBox(_firmDashboardLayoutSearchTextBox, DashboardLayoutType.Firm);

				_staffDashboardLayoutSearchTextBox.FilterDashboardLayoutTypeKey = (int)DashboardLayoutType.Staff;
				RefreshDashboardLayoutSearchTextBox(_staffDashboardLayoutSearchTextBox, DashboardLayoutType.Staff);

				_clientDashboardLayoutSearchTextBox.FilterDashboardLayoutTypeKey = (int)DashboardLayoutType.Client;
				RefreshDashboardLayoutSearchTextBox(_clientDashboardLayoutSearchTextBox, DashboardLayoutType.Client);

				RefreshInvoiceReferenceNumberUltraCheckEditor();

				_separateZeroNumberUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.SeparateZeroInvoiceNumbering));

				_relieveNonBillableWipUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.RelieveNonBillableWip));

				_achUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.EnableAchProcessing));

				_creditCardUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.EnableCreditCardProcessing));

				_invoiceFormatDropDownList.DataBindings.Add("Value", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
					FirmEntity.InvoiceReportDefinitionKey));

				_statementFormatDropDownList.DataBindings.Add("Value", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
					FirmEntity.StatementReportDefinitionKey));

				// This binding uses a literal column name rather than an entity constant.
				_daysUntilInvoiceDueUltraCalculatorDropDown.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						"days_to_due_date"));

				if (isPortal)
				{
					_onlineBillPayEnabledUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
							FirmEntity.OnlineBillPayEnabled));
				}

				_assessServiceChargeUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
					FirmEntity.AssessServiceCharge));

				_serviceChargeDropDownList.DataBindings.Add("Value", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.ServiceChargeKey));

				_dunningMessage1UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.AccountsReceivableDunning1));

				_dunningMessage2UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.AccountsReceivableDunning2));

				_dunningMessage3UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.AccountsReceivableDunning3));

				_dunningMessage4UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.AccountsReceivableDunning4));

				_dunningMessage5UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.AccountsReceivableDunning5));

                _arTermsUltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
                    StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
                        FirmEntity.AccountsReceivableTerms));

                var preferences = UserPreferences.Instance;

                // When Enter acts as Tab, the multi-line editors do not take Return; otherwise
                // Enter would insert a line instead of moving on.
                _dunningMessage1UltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
                _dunningMessage2UltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
                _dunningMessage3UltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
                _dunningMessage4UltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
                _dunningMessage5UltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
                _arTermsUltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
            

                _benefitYearBeginDropDownCalendar.DataBindings.Add("Value", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.BenefitYearBeginDate));

				_benefitYearEndDropDownCalendar.DataBindings.Add("Value", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity._TableName,
						FirmEntity.BenefitYearEndDate));

				// The calendars are also given the benefit year dates straight from the current
				// Firm row.
				_benefitYearBeginDropDownCalendar.Value = CurrentFirmDataRow.Row["benefit_year_begin_date"];
				_benefitYearEndDropDownCalendar.Value = CurrentFirmDataRow.Row["benefit_year_end_date"];


				LoadObservedHolidays();
				_holidaysGrid.SetDataBinding(_firmSetupFacade, ObservedHolidayEntity._TableName);

				// Selects holidays dated today or later, sorted by date, so rows[0] is the next
				// upcoming holiday.
				string select = string.Format(new DataSetExpressionFormatter(), "{0:@} >= {1}",
					ObservedHolidayEntity.HolidayDate, DateTime.Today);

				DataRow[] rows = _firmSetupFacade.Tables[ObservedHolidayEntity._TableName].Select(select,
					ObservedHolidayEntity.HolidayDate, DataViewRowState.CurrentRows);

				// If no holiday falls today or later, no grid row is activated.
				if (rows.Length > 0)
				{
					object observedHolidayKey = rows[0][ObservedHolidayEntity.ObservedHolidayKey];

					// Activate and selecte the row
					foreach (UltraGridRow gridRow in _holidaysGrid.DisplayLayout.Bands[0].Layout.Rows)
					{
						if (gridRow.Cells[ObservedHolidayEntity.ObservedHolidayKey].Value.Equals(observedHolidayKey))
						{
							gridRow.Activate();
							gridRow.Selected = true;
							break;
						}
					}
				}

				#region Comp Time Bindings
				_compTimeActiveCheckEditor.DataBindings.Add("Checked", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", BenefitEntity._TableName,
						BenefitEntity.Active));

				_allowanceControl.DataBindings.Add("UseMaximumCarryover", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", BenefitEntity._TableName,
						BenefitEntity.UseMaximumCarryover));

				_allowanceControl.DataBindings.Add("MaximumCarryover", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", BenefitEntity._TableName,
						BenefitEntity.MaximumCarryover));
				#endregion
				#endregion

				_monitoredEventSetupControl.DataSource = _firmSetupFacade;

                // Edit mode is entered only for users holding the firm edit role. The flag is then
                // cleared, so loading and binding never count as user changes.
                if ( ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Firm_Edit) )
                {
                    Edit();
                }
                SetDirty( false );

            }
        }
    }
}
