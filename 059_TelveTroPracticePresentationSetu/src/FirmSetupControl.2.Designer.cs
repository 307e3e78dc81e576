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
            _termAccessGrid.DisplayLayout.Bands[0].Layout.Rows.Refresh(RefreshRow.FireInitializeRow);
            RefreshCompTimeAllowanceControls();
            SetDirty(false);
        }

        public override void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.GetLinkInfo(setupLinkInfo);
            setupLinkInfo.ListActiveRow= _termAccessGrid.ActiveRow;
            setupLinkInfo.TabSelectedIndex = (int)GetSelectedTab();
        }

        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);
            ActivateRow(setupLinkInfo, _termAccessGrid);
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

        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            string rowError = _firmSetupFacade.GetRowError();
            if (rowError.Length <= 0)
            {
                if (_firmTabControl.TabPages.Cast<TabPage>().Any(CheckTabPageForErrors))
                {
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
            if (!DesignMode)
            {
                SetItemTableName(FirmEntity.DefaultTableName);
                _firmSetupFacade.Initialize();

                if (ServiceManager.IsDigita)
                {
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _contactSetupOptionsHeaderLabel);
                    HideTableLayoutRow(_preferencesTableLayoutPanel, _phonenumberFormatLabel);
                }

                _phonenumberFormatDropDownList.DropDownStyle = UltraComboStyle.DropDownList;
                _phonenumberFormatDropDownList.AllowPopupMenu = false;
                _phonenumberFormatDropDownList.DataSource = _phonenumberFormatList;
                _phonenumberFormatDropDownList.DisplayMember = DropDownItem.KeyMemberName;
                _phonenumberFormatDropDownList.ValueMember = DropDownItem.ValueMemberName;
                _phonenumberFormatDropDownList.DataBindings.Add("Value", _firmSetupFacade,
                    StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
                    FirmEntity.PhonenumberFormatColumnName));

                PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
                bool isPortal = ServiceManager.CurrentDataService.License.IsPracticePortal;
                bool isFileCabinetEnabled = FileCabinet.ReadAccessAvailable;

                if (BrandManager.BrandId == DPM.BrandId)
                {
                    _onlineBillPayEnabledUltraCheckEditor.Visible = false;
                }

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

                if (BrandManager.BrandId == DT.BrandId || BrandManager.BrandId == DPM.BrandId)
                {
                    _achUltraCheckEditor.Visible = false;
                    _creditCardUltraCheckEditor.Visible = false;
                    _setupCSPaymentAccountLinkLabel.Visible = false;
                    _securePayRequiredLinkLabel.Visible = false;
                }

                if (BrandManager.BrandId == DPM.BrandId)
                {
                    _integrationAllowedUltraCheckEditor.Visible = false;
                    _integrationOptionsHeaderLabel.Visible = false;
                    if(projectManagementIsEnabled)
                    {
                        _topPreferenceTableLayoutPanel.SetCellPosition(_requireProjectEntryHeaderLabel, _topPreferenceTableLayoutPanel.GetCellPosition(_integrationOptionsHeaderLabel));
                        _topPreferenceTableLayoutPanel.SetCellPosition(_requireProjectEntryUltraCheckEditor, _topPreferenceTableLayoutPanel.GetCellPosition(_integrationAllowedUltraCheckEditor));
                        _topPreferenceTableLayoutPanel.SetColumnSpan(_requireProjectEntryHeaderLabel, 8);
                    }
                    else
                    {
                        HideTableLayoutRow(_topPreferenceTableLayoutPanel, _requireProjectEntryUltraCheckEditor);
                        HideTableLayoutRow(_topPreferenceTableLayoutPanel, _requireProjectEntryHeaderLabel);
                    }

                    _garrirelUsingContinuousSupplyUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
                                    StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
                                    FirmEntity.GarrirelUsingContinuousSupplyColumnName));
                }

                //Let's check to see if PM is enabled 
                if (!projectManagementIsEnabled)
                {
                    _requireProjectEntryUltraCheckEditor.Visible = false;
                    _requireProjectEntryHeaderLabel.Visible = false;
                    _topPreferenceTableLayoutPanel.SetColumnSpan(_integrationOptionsHeaderLabel,8);
                }

                //Let's check to see if File Cabinet is enabled
                if (!isFileCabinetEnabled)
                {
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

                _fedTaxIdFormattedTextBox.ApplyMask = !privileges.HasRole(Privileges.CSP_Data_Firm_EIN_View);
               
                _firmBindingManager = (CurrencyManager) BindingContext[_firmSetupFacade, FirmEntity.DefaultTableName];
                _officeBindingManager = BindingContext[_firmSetupFacade, "Office.FK_Firm__Office"];
                _benefitBindingManager = BindingContext[_firmSetupFacade, BenefitEntity.DefaultTableName];
                _firmBindingManager.CurrentChanged += _firmBindingManager_CurrentChanged;
                _firmBindingManager.ItemChanged += _firmBindingManager_ItemChanged;
                // Load the Firm info
                _firmSetupFacade.Load(false);
                DataBindingManagers.Add(_firmBindingManager);
                DataBindingManagers.Add(_officeBindingManager);
                DataBindingManagers.Add(_benefitBindingManager);

                // Special logic to turn off Term tab for Garrirel
                if (BrandManager.BrandId == DT.BrandId)
                    _firmTabControl.TabPages.Remove(_termTabPage);
                else
                {
                    _termBindingManager = BindingContext[_firmSetupFacade, TermEntity.DefaultTableName];
                    DataBindingManagers.Add(_termBindingManager);
                }

                    #region Data Bindings
                    _name1UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.Name1ColumnName));

				_name2UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.Name2ColumnName));

				_fedTaxIdFormattedTextBox.DataBindings.Add("SavedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.FederalTinColumnName));

				_currencySymbolUltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.CurrencySymbolColumnName));

				_currencyDecimlDigitsUltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.CurrencyDecimalDigitsColumnName));

				bool inDebugMode = ProgramInitializationHelpers.InDebugMode();
				_currencyDecimalDigitsCaptionLabel.Visible = inDebugMode;
				_currencyDecimlDigitsUltraTextEditor.TabStop = inDebugMode;
				_currencyDecimlDigitsUltraTextEditor.Visible = inDebugMode;

				// Contact data
				_contactSetupControl.Datasource = _firmSetupFacade;
				PositionContactData();

				_requiredSheetApprovalExpenseUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.RequireSheetApprovalColumnName));

				_requiredBillingApprovalUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.RequireBillingApprovalColumnName));

				_requiredReceiptApprovalUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.RequireReceiptApprovalColumnName));

				_enableSecurityUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.SecurityEnabledColumnName));

				_rememberLogonAllowedUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.RememberLogonAllowedColumnName));

				_requireProjectEntryUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.RequireEntryProjectColumnName));

				if (isPortal)
				{
					_createPortalForNewClientUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
							FirmEntity.CreatePortalsForNewClientsColumnName));

					_createPortalForNewProspectUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
							FirmEntity.CreatePortalsForNewProspectsColumnName));

					_createPortalForNewStaffUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
							FirmEntity.CreatePortalsForNewStaffColumnName));
				}

				if (isFileCabinetEnabled)
				{
					_createFileCabinetUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
							FirmEntity.CreateFileCabinetFolderForNewClientsColumnName));

					// Databind using the enum setter ie SelectedDataLocationSerializableValue
					_fileCabinetDataLocationBinding = new Binding("SelectedDataLocationSerializableValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
							FirmEntity.FileCabinetDataLocationForNewClientsColumnName));

					_fileCabinetDrawerControl.DataBindings.Add(_fileCabinetDataLocationBinding);

					_fileCabinetDrawerControl.DataBindings.Add("Enabled", _createFileCabinetUltraCheckEditor,
						"Checked");
				}

				_invoiceFormatDropDownList.DropDownStyle = UltraComboStyle.DropDownList;
				_invoiceFormatDropDownList.AllowAdd = false;
				_invoiceFormatDropDownList.AllowPopupMenu = false;
				_invoiceFormatDropDownList.AllowShrinkingList = false;
				_invoiceFormatDropDownList.DisplayMember = ReportDefinitionEntity.DescriptionColumnName;
				_invoiceFormatDropDownList.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
				_invoiceFormatDropDownList.RequireValidEntry = true;
				_invoiceFormatDropDownList.ValueMember = ReportDefinitionEntity.KeyColumnName;

				_invoiceFormatDropDownList.DataMember = ReportDefinitionEntity.ItemTableName;
				_invoiceFormatDropDownList.DataSource = ServiceManager.CurrentDataService.Get(
					ReportDefinitionEntity.ItemTableName,
					null,
					NameValuePair.Build(ReportDefinitionEntity.ReportTypeKeyColumnName, ReportType.Invoice));


				_statementFormatDropDownList.DropDownStyle = UltraComboStyle.DropDownList;
				_statementFormatDropDownList.AllowAdd = false;
				_statementFormatDropDownList.AllowPopupMenu = false;
				_statementFormatDropDownList.AllowShrinkingList = false;
				_statementFormatDropDownList.DisplayMember = ReportDefinitionEntity.DescriptionColumnName;
				_statementFormatDropDownList.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
				_statementFormatDropDownList.RequireValidEntry = true;
				_statementFormatDropDownList.ValueMember = ReportDefinitionEntity.KeyColumnName;

				_statementFormatDropDownList.DataMember = ReportDefinitionEntity.ItemTableName;
				_statementFormatDropDownList.DataSource = ServiceManager.CurrentDataService.Get(
					ReportDefinitionEntity.ItemTableName,
					null,
					NameValuePair.Build(ReportDefinitionEntity.ReportTypeKeyColumnName, ReportType.Statement));

				DropDownListManagerBase.Instance.Configure(_serviceChargeDropDownList,
					ServiceChargeEntity.DefaultTableName, true);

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
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.SeparateZeroInvoiceNumbering));

				_relieveNonBillableWipUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.RelieveNonbillableWip));

				_achUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.EnableAchProcessing));

				_creditCardUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.EnableCreditCardProcessing));

				_invoiceFormatDropDownList.DataBindings.Add("Value", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
					FirmEntity.InvoiceReportDefinitionKeyColumnName));

				_statementFormatDropDownList.DataBindings.Add("Value", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
					FirmEntity.StatementReportDefinitionKeyColumnName));

				_daysUntilInvoiceDueUltraCalculatorDropDown.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						"days_to_due_date"));

				if (isPortal)
				{
					_onlineBillPayEnabledUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
						StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
							FirmEntity.OnlineBillPayEnabledColumnName));
				}

				_assessServiceChargeUltraCheckEditor.DataBindings.Add("CheckedValue", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
					FirmEntity.AssessServiceChargeColumnName));

				_serviceChargeDropDownList.DataBindings.Add("Value", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.ServiceChargeKeyColumnName));

				_dunningMessage1UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.AccountsReceivableDunning1ColumnName));

				_dunningMessage2UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.AccountsReceivableDunning2ColumnName));

				_dunningMessage3UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.AccountsReceivableDunning3ColumnName));

				_dunningMessage4UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.AccountsReceivableDunning4ColumnName));

				_dunningMessage5UltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.AccountsReceivableDunning5ColumnName));

                _arTermsUltraTextEditor.DataBindings.Add("Text", _firmSetupFacade,
                    StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
                        FirmEntity.AccountsReceivableTermsColumnName));

                var preferences = UserPreferences.Instance;

                _dunningMessage1UltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
                _dunningMessage2UltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
                _dunningMessage3UltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
                _dunningMessage4UltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
                _dunningMessage5UltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
                _arTermsUltraTextEditor.AcceptsReturn = !preferences.EnterAsTab;
            

                _benefitYearBeginDropDownCalendar.DataBindings.Add("Value", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.BenefitYearBeginDate));

				_benefitYearEndDropDownCalendar.DataBindings.Add("Value", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", FirmEntity.DefaultTableName,
						FirmEntity.BenefitYearEndDate));

				_benefitYearBeginDropDownCalendar.Value = CurrentFirmDataRow.Row["benefit_year_begin_date"];
				_benefitYearEndDropDownCalendar.Value = CurrentFirmDataRow.Row["benefit_year_end_date"];


				LoadObservedHolidays();
				_holidaysGrid.SetDataBinding(_firmSetupFacade, ObservedHolidayEntity.DefaultTableName);

				string select = string.Format(new DataSetExpressionFormatter(), "{0:@} >= {1}",
					ObservedHolidayEntity.HolidayDate, DateTime.Today);

				DataRow[] rows = _firmSetupFacade.Tables[ObservedHolidayEntity.DefaultTableName].Select(select,
					ObservedHolidayEntity.HolidayDate, DataViewRowState.CurrentRows);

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
					StringFormatter.Format("{0}.{1}", BenefitEntity.DefaultTableName,
						BenefitEntity.Active));

				_allowanceControl.DataBindings.Add("UseMaximumCarryover", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", BenefitEntity.DefaultTableName,
						BenefitEntity.UseMaximumCarryover));

				_allowanceControl.DataBindings.Add("MaximumCarryover", _firmSetupFacade,
					StringFormatter.Format("{0}.{1}", BenefitEntity.DefaultTableName,
						BenefitEntity.MaximumCarryover));
				#endregion
				#endregion

				_monitoredEventSetupControl.DataSource = _firmSetupFacade;

                if ( ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Firm_Edit) )
                {
                    Edit();
                }
                SetDirty( false );

            }
        }
    }
}
