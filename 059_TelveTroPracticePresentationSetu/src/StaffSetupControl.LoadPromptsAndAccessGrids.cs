/*
 * Part of a staff setup screen: on load it hides tab pages and controls according to the user's
 * privileges and licence, and binds the staff facade and the security group facade to binding
 * managers, grids, error providers, drop-down lists and editors. It then loads the first visible
 * staff row. The staff facade is the one data source that the main editors, the contact
 * sub-control, the custom field grid, the rate and area rating grids and the error providers all
 * share, so a position change on it moves all of them together. The prompt overrides build
 * localized messages from the glossary's singular staff term and the current item's identifier.
 * The billing rate grid handlers set up its two columns, clear stale rate errors and reject
 * unknown rate types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Windows.Forms;

using EWSoftware.PDI.Objects;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Glossary;
using Glossary = TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class StaffSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        
        /// <summary>
        /// Builds a new pair of column configurations on every read. The rate type column is edited
        /// through the shared _billingRateTypeDropDownList and takes its max length. The billable
        /// rate column gets a calculator whose allowed range runs from 0m up to the value
        /// DetermineMaxSupportedValue reports for that column.
        /// </summary>
        private IEnumerable<ColumnConfiguration> BillingRatesGridColumnConfigurations
        {
            get
            {
                return new[]
                {
                    new ColumnConfiguration(StaffBillingRateEntity.BillingRateTypeKey, column => column.Header.Caption = SetupStrings.StaffSetupControl_BillingRatesGrid_DescriptionColumnHeaderCaption,
                                            column =>
                                            {
                                                // One drop-down instance serves as the editor for
                                                // every row, which is why OnLoad also adds it to the
                                                // grid's own Controls collection.
                                                column.EditorComponent = _billingRateTypeDropDownList;
                                                column.MaxLength = _billingRateTypeDropDownList.MaxLength;
                                                _billingRateTypeDropDownList.AllowShrinkingList = false;
                                            }),
                    new ColumnConfiguration(StaffBillingRateEntity.BillableRate, column => column.Header.Caption = SetupStrings.StaffSetupControl_BillingRatesGrid_HourlyRateColumnHeaderCaption,
                                            column =>
                                            {
                                                // Sizes the rate column to fit every row in the
                                                // band, not only the rows that are visible.
                                                column.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
                                                GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing, false, null, 0m, StaffBillingRateEntity.BillableRate.DetermineMaxSupportedValue());
                                            })
                };
            }
        }

        /// <summary>
        /// Ends the edit in the contact sub-control first. That control is bound to the same staff
        /// facade, so its pending values are committed before the base class ends its own edits and
        /// returns its result.
        /// </summary>
        protected override bool OnEndCurrentEdit()
        {
            _contactSetupControl.EndCurrentEdit();
            return base.OnEndCurrentEdit();
        }

        /// <summary>
        /// Cancels in the same order as OnEndCurrentEdit: the contact sub-control first, then the
        /// base class.
        /// </summary>
        protected override bool OnCancelCurrentEdit()
        {
            _contactSetupControl.CancelCurrentEdit();
            return base.OnCancelCurrentEdit();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // All wiring is skipped in the designer, where no data service or facade is available.
            if (!DesignMode)
            {
                _searchResultsView.UltraGrid.InitializeRow += ListUltraGrid_InitializeRow;

                //----------------------------
                // Setup staff button enablement
                //----------------------------
                IDataService service;
                TelveTro.Common.Security.PrivilegesBase privileges;

                // The service and its privileges are read once here and reused for every role
                // check below.
                service = ServiceManager.CurrentDataService;
                privileges = service.Authorization.Privileges;

                // Adding staff is allowed only with the add role. Editing several staff at once is
                // offered only when the done button is hidden, the user may edit others, and the
                // user holds at least one of the main, rates or security edit roles.
                AllowAdd = privileges.HasRole(Privileges.CSP_Data_Staff_Add);
                _editMultipleLabel.Visible = !_doneButton.Visible && privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others) &&
                                            (privileges.HasRole(Privileges.CSP_Data_Staff_Main_Edit) || privileges.HasRole(Privileges.CSP_Data_Staff_Rates_Edit)
                                            || privileges.HasRole(Privileges.CSP_Data_Staff_Security_Edit));

                // The SSN is masked unless the user holds the EIN view role.
                _ssnFormattedTextBox.ApplyMask = !privileges.HasRole(Privileges.CSP_Data_Staff_Main_EIN_View);
                // Without the main view role the main tab is removed. The ID and sort editors are
                // not thrown away: they are undocked, moved to Left -100 and placed in the bottom
                // panel, so they stay in the control tree off screen where OnAddItem and the reset
                // password handler can still reach them.
                if (!privileges.HasRole(Privileges.CSP_Data_Staff_Main_View))
                {
                    //hide and remove staff info tab page
                    _staffTabControl.TabPages.Remove(_mainTabPage);
                    _tableLayoutPanelMainTab.Controls.Remove(_idEnhancedUltraTextEditor);
                    _tableLayoutPanelMainTab.Controls.Remove(_sortUltraTextEditor);
                    _idEnhancedUltraTextEditor.Left = -100;
                    _sortUltraTextEditor.Left = -100;
                    _sortUltraTextEditor.Dock = DockStyle.None;
                    _idEnhancedUltraTextEditor.Dock = DockStyle.None;

                    _detailBottomPanel.Controls.AddRange(new Control[] { _idEnhancedUltraTextEditor, _sortUltraTextEditor });
                }
                else if (!privileges.HasRole(Privileges.CSP_Setup_UserPref))
                {
                    _staffSetupOptionsHeaderLabel.Visible = false;
                    _userPreferenceLabel.Visible = false;
                    _userPreferencesUltraButton.Visible = false;
                }

                // Benefits, skills and targets each need both the staff management licence and
                // their own role. Rates, custom fields and memo need only a role, and security
                // also needs security to be enabled.
                if (!service.License.IsStaffManagementEnabled || !privileges.HasRole(Privileges.CSP_Data_Staff_Benefits_View))
                {
                    _staffTabControl.TabPages.Remove(_benefitsTabPage);
                }

                if (!service.License.IsStaffManagementEnabled || !privileges.HasRole(Privileges.CSP_Data_Staff_SkillSet))
                {
                    _staffTabControl.TabPages.Remove(_skillsTabPage);
                }

                if (!privileges.HasRole(Privileges.CSP_Data_Staff_Rates_View))
                {
                    _staffTabControl.TabPages.Remove(_ratesTabPage);
                }

                if (!ServiceManager.CurrentAuthorization.SecurityEnabled || !privileges.HasRole(Privileges.CSP_Data_Staff_Security_View))
                {
                    _staffTabControl.TabPages.Remove(_securityTabPage);
                }

                if (!privileges.HasRole(Privileges.CSP_Data_Staff_CustFields_View))
                {
                    _staffTabControl.TabPages.Remove(_customFieldsTabPage);
                }

                if (!privileges.HasRole(Privileges.CSP_Data_Staff_Memo_View))
                {
                    _staffTabControl.TabPages.Remove(_memoTabPage);
                }

                if (!service.License.IsStaffManagementEnabled || !privileges.HasRole(Privileges.CSP_Data_Staff_Targets_View))
                {
                     _staffTabControl.TabPages.Remove(_staffTargetsTabPage);
                }

                // Tabs are removed before this line, so index 0 always selects the first tab that
                // is left.
                _staffTabControl.SelectedIndex = 0;
                // Both facades are initialized before any binding manager below refers to them,
                // and only the security group facade is loaded here.
                _staffSetupFacade.Initialize();
                _securityGroupSetupFacade.Initialize();
                _securityGroupSetupFacade.Load();

                _searchFilterView.ApplyCurrentFilter();

                //delay the initial population of the search results model until after all the window controls are finished loading
                BeginInvoke(new MethodInvoker(() =>
                {
                    _searchResultsModel.AllowPopulateToHappen = true;
                    _searchResultsModel.Populate();
                }));

                SetItemTableName(StaffModelInfoFieldnames.TableName);

                // The list manager follows the search grid's own data source and member. The other
                // three managers follow the staff table and its rate table and area rating child
                // relations on the facade.
                _staffListBindingManager = _searchResultsView.BindingContext[_searchResultsView.UltraGrid.DataSource, _searchResultsView.UltraGrid.DataMember];
                _staffBindingManager = BindingContext[_staffSetupFacade, StaffModelInfoFieldnames.TableName];
                _staffRateTableBindingManager = BindingContext[_staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.ChildRelationFormatter, StaffModelInfoFieldnames.TableName, "FK_Staff_Rate_Table__Staff")];
                _staffAreaRatingBindingManager = BindingContext[_staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.ChildRelationFormatter, StaffModelInfoFieldnames.TableName, "FK_Staff_Area_Rating__Staff")];
                _staffBindingManager.PositionChanged += _staffBindingManager_PositionChanged;
                // Removing the handler before adding it keeps it from being attached twice if this
                // code runs again.
                _staffRateTableBindingManager.CurrentChanged -= _staffRateTableBindingManager_CurrentChanged;
                _staffRateTableBindingManager.CurrentChanged += _staffRateTableBindingManager_CurrentChanged;
                _staffAreaRatingBindingManager.CurrentChanged += _staffAreaRatingBindingManager_CurrentChanged;
                // Only the list manager and the staff and rate table managers are registered with
                // the base class collections.
                ListBindingManagers.Add(_staffListBindingManager);
                DataBindingManagers.Add(_staffBindingManager);
                DataBindingManagers.Add(_staffRateTableBindingManager);

                // The contact sub-control edits the same facade, which is what lets
                // OnEndCurrentEdit and OnCancelCurrentEdit forward to it.
                _contactSetupControl.Datasource = _staffSetupFacade;

                _customValueGrid.SetDataBinding(_staffSetupFacade, CustomFieldEntity._TableName);

                //Security Group
                _memberOfCheckedListGrid.SetColumnKeys(SecurityGroupEntity.Description, SecurityGroupEntity.SecurityGroupKey);
                // DataMember is set before DataSource, so the grid binds once to the security
                // group table rather than first to the facade as a whole.
                _memberOfCheckedListGrid.DataMember = SecurityGroupEntity._TableName;
                _memberOfCheckedListGrid.DataSource = _securityGroupSetupFacade;

                //load selected Item
                UltraGridRow firstRow = GetFirstVisibleActiveRow();
                // If the search grid has no visible row, nothing is loaded. The primary key cell
                // is cast directly to int.
                if (firstRow != null)
                {
                    var staffKey = (int)firstRow.Cells[StaffModelInfoFieldnames.PrimaryKey].Value;
                    LoadNullableItem(StaffModelInfoFieldnames.PrimaryKey, staffKey);
                }
                _staffTargetPresenter = new StaffTargetPresenter {StaffSetupFacade = _staffSetupFacade, StaffTargetView = _staffTargetView};

                _staffErrorProvider.DataMember  = StaffModelInfoFieldnames.TableName;
                _staffErrorProvider.DataSource  = _staffSetupFacade;
                // These error providers use literal relation paths: staff to rate table, on to
                // billing rate, and staff to security group. They have to match the relation names
                // used in the formatted paths elsewhere in this method.
                _staffRateTableErrorProvider.DataMember = "Staff.FK_Staff_Rate_Table__Staff";
                _staffRateTableErrorProvider.DataSource = _staffSetupFacade;
                _staffBillingRateErrorProvider.DataMember = "Staff.FK_Staff_Rate_Table__Staff.FK_Staff_Billing_Rate__Staff_Rate_Table";
                _staffBillingRateErrorProvider.DataSource = _staffSetupFacade;
                _staffSecurityErrorProvider.DataMember = "Staff.FK_Staff_Security_Group__Staff";
                _staffSecurityErrorProvider.DataSource = _staffSetupFacade;

                //the status combo
                DropDownListManagerBase.Instance.Configure(_statusDropDownList, StaffStatusEntity._TableName, true);
                DropDownListManagerBase.Instance.Configure(_departmentDropDownList, DepartmentEntity._TableName, true);
                DropDownListManagerBase.Instance.Configure(_typeDropDownList, StaffLevelEntity._TableName, true);
                _officeSearchTextBox.UseDescriptionForDisplayMember = true;
                // The supervisor picker offers active staff only, shows descriptions, and allows
                // no add, edit or delete from inside the picker.
                _supervisorSearchTextBox.FilterActiveOnly = true;
                _supervisorSearchTextBox.UseDescriptionForDisplayMember = true;
                _supervisorSearchTextBox.AllowAdd = false;
                _supervisorSearchTextBox.AllowEdit = false;
                _supervisorSearchTextBox.AllowDelete = false;

                DataViewSetting dataViewSetting = _staffSetupFacade.DefaultViewManager.DataViewSettings[StaffRateTableEntity._TableName];
                // The sort is applied only if the facade defines a view setting for the rate
                // table. With descending order, rate tables dated 2024-01-01 and 2023-01-01 list
                // the 2024 one at position 0.
                if (dataViewSetting != null)
                {
                    dataViewSetting.Sort = StaffRateTableEntity.EffectiveDate + " DESC"; //needed for the rate stuff
                }

                //Billing rate access grid
                DropDownListManagerBase.Instance.Configure(_billingRateTypeDropDownList, BillingRateTypeEntity._TableName, true);
                // The drop-down editor has to be a child of the grid that uses it as a column
                // editor.
                _billingRatesAccessGrid.Controls.Add(_billingRateTypeDropDownList);
                // The grid is bound to the grandchild path staff, then rate table, then billing
                // rate, so it shows the billing rates of whichever rate table is current.
                _billingRatesAccessGrid.DataMember = StringFormatter.Format(StaffModelInfoFieldnames.GrandChildRelationFormatter, StaffModelInfoFieldnames.TableName, "FK_Staff_Rate_Table__Staff", "FK_Staff_Billing_Rate__Staff_Rate_Table");
                _billingRatesAccessGrid.DataSource = _staffSetupFacade;

                //benefits grid
                _benefitsGrid.DataMember = StaffBenefitEntity._TableName;
                _benefitsGrid.DataSource = _staffSetupFacade;

                //Staff area ratings grid
                _areaRatingAccessGrid.DataMember = StringFormatter.Format(StaffModelInfoFieldnames.ChildRelationFormatter, StaffModelInfoFieldnames.TableName, "FK_Staff_Area_Rating__Staff");
                _areaRatingAccessGrid.DataSource = _staffSetupFacade;

                // The "Privilege" view in the security group facade is ordered by its hierarchy
                // column, if that view setting exists.
                DataViewSetting securityGroupsViewSetting = _securityGroupSetupFacade.DefaultViewManager.DataViewSettings["Privilege"];
                if (securityGroupsViewSetting != null)
                {
                    securityGroupsViewSetting.Sort = PrivilegeEntity.SortHierarchy;
                }

                //databind textboxes.
                if (privileges.HasRole(Privileges.CSP_Data_Staff_Main_View))
                {
                    _idEnhancedUltraTextEditor.DataBindings.Add("Text", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.StaffId));
                    _sortUltraTextEditor.DataBindings.Add("Text", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.Description));
                }

                _firstUltraTextEditor.DataBindings.Add("Text", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.FirstName));
                _middleUltraTextEditor.DataBindings.Add("Text", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.MiddleName));
                _lastUltraTextEditor.DataBindings.Add("Text", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.LastName));
                // The SSN editor is bound through its SavedValue property, not Text.
                _ssnFormattedTextBox.DataBindings.Add("SavedValue", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.SocialSecurityNumber));
                _hiredDropDownCalendar.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.DateHired));
                _leftDropDownCalendar.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.DateLeft));
                _statusDropDownList.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.StaffStatusKey));
                _officeSearchTextBox.DataBindings.Add("Key", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.OfficeKey));
                _departmentDropDownList.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.DepartmentKey));
                _supervisorSearchTextBox.DataBindings.Add("Key", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.SupervisorStaffKey));
                _typeDropDownList.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.StaffLevelKey));
                _educationMetDropDownCalendar.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.DateEducationMet));
                _experienceMetDropDownCalendar.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.DateExperienceMet));
                _examPassedDropDownCalendar.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.DateExamPassed));
                _dateCertifiedDropDownCalendar.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.DateCertified));
                _certificationNumberUltraTextEditor.DataBindings.Add("Text", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.CertificationNumber));
                // The effective date and hourly cost follow the current rate table row through the
                // staff to rate table relation, so they change together with the rate list grid
                // and the billing rates grid.
                _effectiveDateDropDownCalendar.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.GrandChildFieldnameFormatter, StaffModelInfoFieldnames.TableName, "FK_Staff_Rate_Table__Staff", StaffRateTableEntity.EffectiveDate));
                _costRateCurrencyEditor.DataBindings.Add("Value", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.GrandChildFieldnameFormatter, StaffModelInfoFieldnames.TableName, "FK_Staff_Rate_Table__Staff", StaffRateTableEntity.HourlyCost));

                // Calculator errors from the cost editor are reported through the staff error
                // provider.
                _costRateCurrencyEditor.CalculatorErrorProvider = _staffErrorProvider;
                
                //Setup chart rates grid
                _rateListUltraGrid.DataMember = StringFormatter.Format(StaffModelInfoFieldnames.ChildRelationFormatter, StaffModelInfoFieldnames.TableName, "FK_Staff_Rate_Table__Staff");
                _rateListUltraGrid.DataSource = _staffSetupFacade;
                _memoUltraTextEditor.DataBindings.Add("Text", _staffSetupFacade, StringFormatter.Format(StaffModelInfoFieldnames.FieldnameFormatter, StaffModelInfoFieldnames.TableName, StaffEntity.Comments));

				UserPreferences userSettings = UserPreferences.Instance;
                // Enter adds a new line in the memo only when the user's preference does not treat
                // Enter as Tab.
                _memoUltraTextEditor.AcceptsReturn = !userSettings.EnterAsTab;

                // Runs once after every binding exists, so the first position change sees fully
                // wired controls. The staff security groups are then loaded against that position.
                StaffPositionChanged();

                LoadStaffSecurityGroups();
            }
        }

        /// <summary>
        /// Puts the typed text into the new item. It goes into the ID if it fits the StaffId
        /// column's MaxLength, and otherwise into the sort field, cut to that editor's MaxLength.
        /// For example, with limits of 10 and 50, "Smith" goes to the ID, a 17-character name goes
        /// to the sort field, and a 60-character name becomes its first 50 characters. Empty text
        /// changes nothing here.
        /// </summary>
        protected override void OnAddItem(string newItem)
        {
            base.OnAddItem(newItem);

            if (newItem.Length > 0)
            {
                // If the column reports -1, DataColumn's value for no limit, this comparison is
                // false and the text always goes to the sort field.
                if (newItem.Length <= _staffSetupFacade.Tables[StaffModelInfoFieldnames.TableName].Columns[StaffEntity.StaffId].MaxLength)
                {
                    _idEnhancedUltraTextEditor.Text = newItem;
                }
                else
                {
                    if (newItem.Length <= _sortUltraTextEditor.MaxLength)
                    {
                        _sortUltraTextEditor.Text = newItem;
                    }
                    else
                    {
                        _sortUltraTextEditor.Text = newItem.Substring(0, _sortUltraTextEditor.MaxLength);
                    }

                }
            }
        }

        /// <summary>
        /// Prefers the first error recorded in the staff dataset, translated through the glossary.
        /// It falls back to a message built from the item identifier, and then to the base prompt
        /// when there is no identifier.
        /// </summary>
        protected override string OnGetDeleteFailurePrompt()
        {
            string firstError = DataSetTools.GetFirstError(_staffSetupFacade);
            if (!string.IsNullOrEmpty(firstError))
            {
                return GlossaryTerms.Instance.Translate(firstError);
            }

            string identifier = GetItemIdentifier();
            if (!string.IsNullOrEmpty(identifier))
            {
                return StringFormatter.Format(SetupStrings.StaffSetupControl_DeleteFailurePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, identifier);
            }
            return base.OnGetDeleteFailurePrompt();
        }


        /// <summary>
        /// Keeps the control's dirty state equal to the facade's IsDirty flag.
        /// </summary>
        private void StaffSetupFacade_IsDirtyChanged(object sender, EventArgs e)
        {
            SetDirty(_staffSetupFacade.IsDirty);
        }

        /// <summary>
        /// Every position change goes through StaffPositionChanged, the same routine OnLoad calls
        /// once at the end.
        /// </summary>
        protected virtual void OnPositionChanged(EventArgs e)
        {
            StaffPositionChanged();
        }


        /// <summary>
        /// Names the staff item being deleted when an identifier is available, and otherwise uses
        /// the base prompt.
        /// </summary>
        protected override string OnGetDeletePrompt()
        {
            string identifier = GetItemIdentifier();
            if (!string.IsNullOrEmpty(identifier))
            {
                return StringFormatter.Format(SetupStrings.StaffSetupControl_ConfirmDeletePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,identifier);
            }
            return base.OnGetDeletePrompt();
        }

        /// <summary>
        /// The add, edit and delete security prompts and the save prompt all put the glossary's
        /// singular staff term into their own resource string.
        /// </summary>
        protected override string OnGetAddInsufficientSecurityPrompt()
        {
            return StringFormatter.Format(SetupStrings.StaffSetupControl_InsufficientAddSecurityPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
        }

        protected override string OnGetEditInsufficientSecurityPrompt()
        {
            return StringFormatter.Format(SetupStrings.StaffSetupControl_InsufficientEditSecurityPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
        }

        protected override string OnGetDeleteInsufficientSecurityPrompt()
        {
            return StringFormatter.Format(SetupStrings.StaffSetupControl_InsufficientDeleteSecurityPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
        }

        protected override string OnGetSavePrompt()
        {
            return StringFormatter.Format(SetupStrings.StaffSetupControl_DoYouWantToSaveChangesPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
        }

        /// <summary>
        /// The grid's settings are cleared while the layout is built and then put back.
        /// </summary>
        private void BillingRatesAccessGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // clear the grid settings during the initialization so that a field chooser, redistribution, column sorting and/or moving of columns will not occur
            _billingRatesAccessGrid.GridSettings = null;

            e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns; // stretches columns to fill up the grid

            // Only band 0 is configured, with the two columns from
            // BillingRatesGridColumnConfigurations.
            GridEffects.InitializeLayout(e.Layout.Bands[0], BillingRatesGridColumnConfigurations);

            // The restored settings are keyed by the parent control's name, so a parent must exist
            // when the layout is initialized.
            _billingRatesAccessGrid.GridSettings = new CommonGridSettings(Parent.Name);
        }

        private void BillingRatesAccessGrid_AfterRowActivate(object sender, EventArgs e)
        {
            // A null active row, or one that is not the add row, leaves the drop-down text as it
            // is.
            UltraGridRow row = _billingRatesAccessGrid.ActiveRow;

            // Initialize the billing rate description drop down list to empty
            // If we don't do this, it picks up the value from the first row in the grid.
            if (row != null && row.IsAddRow)
            {
                _billingRateTypeDropDownList.Text = string.Empty;
            }
        }

        /// <summary>
        /// Runs before a cell leaves edit mode. Leaving the rate cell always clears the rate error
        /// on the underlying data row, whether or not the edit is being cancelled.
        /// </summary>
        private void BillingRatesAccessGrid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            UltraGridCell cell = _billingRatesAccessGrid.ActiveCell;
            if (cell != null)
            {
                if (cell.Column.Key == StaffBillingRateEntity.BillableRate)
                {
                    //Make sure the data row doesn't have an error on the hourly rate field.
                    //This is because the error spawns from within the dataset and doesn't know anything about the grid.
                    var drv = cell.Row.ListObject as DataRowView;
                    if (drv != null)
                    {
                        drv.Row.SetColumnError(StaffBillingRateEntity.BillableRate, string.Empty);
                    }
                }

                // The rate type is checked only on a committed edit. Text that the drop-down does
                // not accept makes the cell cancel its update and keep its previous value.
                if (!e.CancellingEditOperation)
                {
                    if (cell.Column.Key == StaffBillingRateEntity.BillingRateTypeKey)
                    {
                        if (!_billingRateTypeDropDownList.IsValidText(cell.Text))
                        {
                            cell.CancelUpdate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entering either grid makes its first cell active, so keyboard input starts in the first
        /// cell.
        /// </summary>
        private void BillingRatesAccessGrid_Enter(object sender, EventArgs e)
        {
            MakeFirstCellActive(_billingRatesAccessGrid);
        }

        private void MemberOfCheckedListGrid_Enter(object sender, EventArgs e)
        {
            MakeFirstCellActive(_memberOfCheckedListGrid);
        }

        /// <summary>
        /// Only the sort indicator on the description column is set here.
        /// </summary>
        private void MemberOfCheckedListGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridBand band = e.Layout.Bands[0];
            UltraGridColumn column = band.Columns[SecurityGroupEntity.Description];
            column.SortIndicator = SortIndicator.Ascending;
        }

        /// <summary>
        /// Any change to a membership cell marks the screen dirty and refreshes the privilege
        /// display for the new group selection.
        /// </summary>
        private void MemberOfCheckedListGrid_CellChange(object sender, CellEventArgs e)
        {
            SetDirty(true);
            ShowPrivileges();
        }

        /// <summary>
        /// Asks for confirmation using the name in the sort editor as the staff identifier. Only on
        /// Yes does it call ChangePassword, passing the current authorization string, the ID
        /// editor's value cast to string, an empty string and true.
        /// </summary>
        private void ResetPasswordButton_Click(object sender, EventArgs e)
        {
            string transationPrompt = StringFormatter.Format(SetupStrings.StaffSetupControl_ConfirmResetPasswordPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,_sortUltraTextEditor.Text);
            DialogResult result;

            result = MessageBox.Show(FindForm(),transationPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                ServiceManager.CurrentSecurityService.ChangePassword(ServiceManager.CurrentAuthorization.AuthorizationString, (string)_idEnhancedUltraTextEditor.Value, string.Empty, true);
            }
        }
    }
}
