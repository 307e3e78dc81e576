/*
 * Drives the staff setup screen: the constructor builds the data facades, search presenters,
 * context menus and editor limits. It also restricts the searchable staff list by the user's
 * privileges. PerformTranslation fills every visible caption from resource strings and glossary
 * terms, then stamps column captions onto the facade's tables. LoadItem, RefreshData and the link
 * methods all centre on the staff_KEY of the current list row. They reload the facade, security
 * groups, photograph and child controls for that row, and carry the row and selected tab across
 * navigation links.
 */
#region Using Directives

using System;
using static TelveTro.Common.Controls.Tools;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model.SetupView.SearchResultsControl;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using ControlStrings = TelveTro.Common.Controls.ControlStrings;
using TelveTro.Practice.Core;
using TelveTro.Practice.Core.Facade; 
using TelveTro.Practice.Presentation.Setup.Properties;
using Infragistics.Win;
using Infragistics.Win.UltraWinButton;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Ookii.Dialogs;
using AppCommonStrings = TelveTro.Practice.Resources.Strings;
using UserPreferences = TelveTro.PracticeSchema.Settings.UserPreferences;
#endregion

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Setup control for entering and updating Staff information.
    /// </summary>
    public partial class StaffSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        /// <summary>
        /// The constructor uses _searchFilterView, _searchResultsView and the grids without
        /// assigning them here, so they must already be set by InitializeComponent when the later
        /// steps run.
        /// </summary>
        public StaffSetupControl()
        {
            _securityGroupContextMenuStrip = CreateSecurityGroupContextMenuStrip();
            _staffSkillAreaSearchTextBox = new StaffSkillAreaSearchTextBox();
            _staffSkillRatingSearchTextBox = new StaffSkillRatingSearchTextBox();

            InitializeComponent();
            // The staff facade works in the invariant culture, and its IsDirtyChanged event is
            // routed to this control so edits tracked by the facade reach the screen's dirty
            // handling.
            this._staffSetupFacade = new StaffSetupFacade();
            this._staffSetupFacade.Locale = System.Globalization.CultureInfo.InvariantCulture;
           this._staffSetupFacade.IsDirtyChanged += new System.EventHandler(this.StaffSetupFacade_IsDirtyChanged);
            this._securityGroupSetupFacade = new SecurityGroupSetupFacade();
            this._securityGroupSetupFacade.Locale = CultureInfo.InvariantCulture;

           
            this._benefitContextMenuStrip = CreateBenefitContextMenuStrip();
            ///begin setting search configurations///
            var searchFieldRestrictions = new[]
            {
                new GridColumnDescriptor(StaffEntity.StaffKeyColumnDescriptor)
                {
                    // Marking the staff key as the key value lets a selected result row be
                    // identified by staff_KEY; the contact key column that follows is given zero
                    // width and an empty label.
                    IsKeyValue = true
                },
                new GridColumnDescriptor(StaffEntity.ContactKeyColumnDescriptor)
                {
                    Width = 0,
                    Label = string.Empty,
                },
                new GridColumnDescriptor(StaffEntity.StaffIdColumnDescriptor)
                {
                    SortOption = GridColumnSortOption.Normal,
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Common.Formatter.CurrentUICulture, "Staff", "staff_id")
                },
                new GridColumnDescriptor(StaffEntity.DescriptionColumnDescriptor)
                {
                    Width = 2,
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Common.Formatter.CurrentUICulture, "Staff", "description")
                }
            };
            // The same descriptor array defines both the fields offered by the search filter and,
            // below, the columns of the results model, so a change to it affects both.
            var searchFilterModel = new SearchFilterModel("Staff", null, false, string.Empty)
            {
                SearchFields = searchFieldRestrictions
            };
            // The filter presenter is created whether or not a data service exists; only the
            // results side depends on one.
            _searchFilterPresenter = new SearchFilterPresenter(_searchFilterView, searchFilterModel);
            _searchResultsModel = new SearchResultsModel(false);
            // Without a current data service the results model is never initialized and no results
            // presenter is built, though the filter-changed subscription below is still made.
            if(!ServiceManager.IsCurrentDataServiceNull()) 
            {
                // The restriction is built from the current user's roles before the results model
                // sees any rows.
                PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
                // A user lacking the Staff_View role gets a false expression, so no staff rows
                // match; otherwise the office security restriction applies, keyed on the office
                // field and the View_Others_MOSO privilege.
                Expression customExpression =
                privileges.HasRole(
                   Privileges.CSP_Data_Staff_View)
                    ? TableModules.Staff.OfficeSecurityRestriction(ServiceManager.CurrentDataService,
                        Privileges.CSP_Data_Staff_View_Others_MOSO, Fields.OfficeKey,
                        selfRestriction => 
                        {
                            // Only users who may view themselves but not others reach this branch.
                            // For example, a user holding View and View_Self but not View_Others
                            // sees just the row whose staff key equals their own.
                            if (privileges.HasRole(
                                    Privileges.CSP_Data_Staff_View_Self) &&
                                !privileges.HasRole(
                                    Privileges.CSP_Data_Staff_View_Others))
                            {
                                // This replaces the expression passed into the callback rather
                                // than combining with it.
                                selfRestriction = Fields.StaffKey ==
                                                  ServiceManager.CurrentAuthorization.StaffKey;
                            }
                            // When the branch is not taken, the callback hands back the expression
                            // it was given unchanged.
                            return selfRestriction;
                        })
                    : false;
                // The results model queries the staff entity through the current data service,
                // limited by the wrapped restriction, and shows the same columns the filter
                // offers.
                _searchResultsModel.Initialize(new SearchResultsModel.InitializeParameters()
                {
                    DataService = ServiceManager.CurrentDataService,
                    Entity = StaffEntity.Instance,
                    CustomExpression = Entities.Staff.Restrict(customExpression),
                    ColumnDescriptors = searchFieldRestrictions
                });
                // This presenter links the results view to the model; it is held only in this
                // local.
                SearchResultsPresenter searchResultsPresenter = new SearchResultsPresenter(_searchResultsView, _searchResultsModel);
            }
            // Every filter change is pushed to the results model so the result list follows the
            // filter.
            searchFilterModel.CabSearchFilterChanged += this._searchResultsModel.OnSearchFilterChanged;

            //staff security group context menu strip
            _memberOfCheckedListGrid.ContextMenuStrip = _securityGroupContextMenuStrip.ContextMenuStrip;
            // Add, edit and delete from the security group menu all go to one handler, which must
            // tell the three actions apart itself.
            _securityGroupContextMenuStrip.UltraGrid = _memberOfCheckedListGrid;
            _securityGroupContextMenuStrip.AddItemCalled += _securityGroupContextMenuStrip_OnTheFlyItemCalled;
            _securityGroupContextMenuStrip.EditItemCalled += _securityGroupContextMenuStrip_OnTheFlyItemCalled;
            _securityGroupContextMenuStrip.DeleteItemCalled += _securityGroupContextMenuStrip_OnTheFlyItemCalled;

            // benefit context menu strip
            _benefitsGrid.ContextMenuStrip = _benefitContextMenuStrip.ContextMenuStrip;
            // The benefits menu follows the same pattern, with a single handler for all three
            // actions.
            _benefitContextMenuStrip.UltraGrid = _benefitsGrid;
            _benefitContextMenuStrip.AddItemCalled += _benefitContextMenuStrip_OnTheFlyItemCalled;
            _benefitContextMenuStrip.EditItemCalled += _benefitContextMenuStrip_OnTheFlyItemCalled;
            _benefitContextMenuStrip.DeleteItemCalled += _benefitContextMenuStrip_OnTheFlyItemCalled;

            // Initialize custom field grid
            _customValueGrid.AddMenuItemText = () => StringFormatter.Format(SetupStrings.StaffSetupControl_AddStaffCustomFieldMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee).Singular);
            // These texts are delegates, so the glossary term is read each time a menu text is
            // needed, not fixed at construction.
            _customValueGrid.EditMenuItemText = () => StringFormatter.Format(SetupStrings.StaffSetupControl_EditStaffCustomFieldMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee).Singular);
            _customValueGrid.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.StaffSetupControl_DeleteStaffCustomFieldMenuItemText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee).Singular);
            // The owner table name ties the custom values to staff records, and on-the-fly editing
            // lets them be changed in place.
            _customValueGrid.OwnerTableName = "Staff";
            _customValueGrid.EnableOnTheFlyEditing = true;

            // save the default image for use later
            _personalImagePictureBox.Image = Images.Loader.LoadImage("InsertPicture", ResourceLoader.ImageTypes.Icon);
            // The placeholder image is kept so a staff member with no photograph can be shown it
            // again later.
            _defaultPersonalImage = _personalImagePictureBox.Image;


            // Each editor's maximum length comes from its column descriptor, so typed text cannot
            // exceed what the column holds.
            _idEnhancedUltraTextEditor.MaxLength = TableModules.Staff.StaffIdColumnDescriptor.MaxLength;
            _sortUltraTextEditor.MaxLength = TableModules.Staff.DescriptionColumnDescriptor.MaxLength;
            _firstUltraTextEditor.MaxLength = TableModules.Staff.FirstNameColumnDescriptor.MaxLength;
            _middleUltraTextEditor.MaxLength = TableModules.Staff.MiddleNameColumnDescriptor.MaxLength;
            _lastUltraTextEditor.MaxLength = TableModules.Staff.LastNameColumnDescriptor.MaxLength;
            _ssnFormattedTextBox.MaxLength = TableModules.Staff.SocialSecurityNumberColumnDescriptor.MaxLength;
            _memoUltraTextEditor.MaxLength = TableModules.Staff.CommentsColumnDescriptor.MaxLength;
            _certificationNumberUltraTextEditor.MaxLength = TableModules.Staff.CertificationNumberColumnDescriptor.MaxLength;

            // The cost rate editor is bounded by the hourly cost column's own minimum and maximum.
            _costRateCurrencyEditor.MinValue = TableModules.StaffRateTable.HourlyCostColumnDescriptor.MinValue;
            _costRateCurrencyEditor.MaxValue = TableModules.StaffRateTable.HourlyCostColumnDescriptor.MaxValue;


            // Handle situation in which user tries to delete the template row
            this._areaRatingAccessGrid.BeforeRowsDeleted +=
                delegate(object sender, BeforeRowsDeletedEventArgs e)
                    {
                        // Only the first selected row is checked; if it is the untouched template
                        // add row, deletion is cancelled silently with no prompt.
                        if (e.Rows[0].IsUnmodifiedTemplateAddRow)
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            // For any other selection the grid's own confirmation prompt decides
                            // whether the rows go.
                            _areaRatingAccessGrid.PromptForRowsDeletion(sender, e);
                        }
                    };

            // Handle  situation in which user tries to delete the template row
            this._billingRatesAccessGrid.BeforeRowsDeleted +=
                delegate(object sender, BeforeRowsDeletedEventArgs e)
                {
                    // The billing rates grid applies the same template row guard as the skills
                    // grid.
                    if (e.Rows[0].IsUnmodifiedTemplateAddRow)
                    {
                        e.Cancel = true;
                    }
                    else
                    {
                        _billingRatesAccessGrid.PromptForRowsDeletion(sender, e);
                    }
                };
        }

        /// <summary>
        /// Sets every visible string for the current UI culture; it can run more than once, for
        /// instance after a language change.
        /// </summary>
        public override void PerformTranslation()
        {
            // The base translation runs first, so the settings below override anything it sets.
            base.PerformTranslation();
            CultureInfo uiCulture = Common.Formatter.CurrentUICulture;

            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            // The screen's own names come from the Employee glossary term: the plural for the
            // title and list dock, the singular for the detail dock.
            String singularTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Employee).Singular;
            String pluralTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Employee).Plural;
            Text = pluralTerm;
            ListDockText = pluralTerm;
            _viewDockTextLabel.Text = singularTerm;

            #region Main Tab

            this._mainTabPage.Text = SetupStrings.StaffSetupControl_MainTabPageText;

            _identificationHeaderLabel.Text = SetupStrings.StaffSetupControl_IdentificationHeaderLabelText;
            // The ID and sort labels use the same entity captions as the search columns, so labels
            // and result headers match.
            _idLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Staff", "staff_id");
            _sortLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Staff", "description");
            _firstLabel.Text = SetupStrings.StaffSetupControl_FirstNameLabel;
            _middleLabel.Text = SetupStrings.StaffSetupControl_MiddleNameLabel;
            _lastLabel.Text = SetupStrings.StaffSetupControl_LastNameLabel;

            this._staffInfoHeaderLabel.Text = StringFormatter.Format(SetupStrings.StaffSetupControl_MainStaffInfoHeaderLabelText, singularTerm);
            // The SSN label comes from the brand manager, not the setup strings.
            _ssnLabel.Text = BrandManager.GetString("SSN", Common.Formatter.CurrentUICulture);
          
            _hiredLabel.Text = SetupStrings.StaffSetupControl_HiredLabel;
            _leftLabel.Text = SetupStrings.StaffSetupControl_LeftLabel;
            _statusLabel.Text = SetupStrings.StaffSetupControl_StatusLabel;
           
            this._cpaInfoHeaderLabel.Text = SetupStrings.StaffSetupControl_MainCPAHeaderLabelText;
            _educationMetLabel.Text = SetupStrings.StaffSetupControl_EducationMetLabel;
            _experienceMetLabel.Text = SetupStrings.StaffSetupControl_ExperienceMetLabel;
            _examPassedLabel.Text = SetupStrings.StaffSetupControl_ExamPassedLabel;
            _dateCertifiedLabel.Text = SetupStrings.StaffSetupControl_DateCertifiedLabel;
            _certificationNumberLabel.Text = SetupStrings.StaffSetupControl_CertificationNumberLabel;
           
            this._groupingsHeaderLabel.Text = SetupStrings.StaffSetupControl_MainGroupingsHeaderLabelText;
            // The department, supervisor and type labels come from the Custom3, Custom2 and
            // Custom1 glossary terms respectively.
            _officeLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Office).Singular;
            _departmentLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Custom3).Singular;
            _supervisorLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Custom2).Singular;
            _typeLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Custom1).Singular;
            
            this._staffSetupOptionsHeaderLabel.Text = SetupStrings.StaffSetupControl_MainUserpreferencesHeaderLabelText;
            _userPreferenceLabel.Text = SetupStrings.StaffSetupControl_MainUserPrefLabelText;
            _userPreferencesUltraButton.Text = AppCommonStrings.Ellipsis;

            #endregion
            #region Contact Info Tab

            // The contact sub-control is translated against this control's staff facade, so both
            // share one data source.
            _contactInfoTabPage.Text = StringFormatter.Format(SetupStrings.StaffSetupControl_ContactInfoTabPageText,
                glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular);
            _contactSetupControl.PerformTranslation(_staffSetupFacade);

            #endregion

            #region Benefits Tab

            _benefitsTabPage.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Benefit).Plural;
            // Only band 0 of the grid is translated; GetBandOrNull covers a grid whose layout has
            // no band yet.
            GridEffects.PerformTranslation(
                GridEffects.GetBandOrNull(_benefitsGrid.DisplayLayout.Bands, 0), BenefitGridColumnConfigurations);

            #endregion
            #region Skills Tab

            _skillsHeaderLabel.Text = SetupStrings.StaffSetupControl_SkillsHeaderLabelText;
            _skillsTabPage.Text = SetupStrings.StaffSetupControl_SkillsTabPageText;
            _deleteSkillSetMenuItem.Text = SetupStrings.StaffSetupControl_DeleteMenuItemText;

            GridEffects.PerformTranslation(
                GridEffects.GetBandOrNull(_areaRatingAccessGrid.DisplayLayout.Bands, 0), AreaRatingGridColumnConfigurations);

            #endregion
            #region Rates Tab

            _ratesTabPage.Text = SetupStrings.StaffSetupControl_RatesTabPageText;
            _ratesIdentificationHeaderLabel.Text = SetupStrings.StaffSetupControl_IdentificationHeaderLabelText;
            // The effective date label reuses the rate list grid's column header caption, so the
            // two read the same.
            _effectiveDateLabel.Text = SetupStrings.StaffSetupControl_RateListGrid_EffectiveDateColumnHeaderCaption;
            _costRateLabel.Text = SetupStrings.StaffSetupControl_CostRateLabel;
            _billingRatesLabel.Text = SetupStrings.StaffSetupControl_BillingRatesLabel;
            _deleteMenuItem.Text = SetupStrings.StaffSetupControl_DeleteMenuItemText;
            _rateAddButton.Text = ControlStrings.SetupView_Add_Button;
            _rateDeleteButton.Text = ControlStrings.SetupView_Delete_Button;

            

            GridEffects.PerformTranslation(
                GridEffects.GetBandOrNull(_billingRatesAccessGrid.DisplayLayout.Bands, 0), BillingRatesGridColumnConfigurations);

            GridEffects.PerformTranslation(
                GridEffects.GetBandOrNull(_rateListUltraGrid.DisplayLayout.Bands, 0), RateListGridColumnConfigurations);


            #endregion
            // The targets tab is captioned here on its own, outside the tab regions.
            _staffTargetsTabPage.Text = SetupStrings.StaffSetupControl_TargetsTabPageText;
            #region Security Tab

            _securityTabPage.Text = SetupStrings.StaffSetupControl_SecurityTabPageText;
            _securityGroupsHeaderLabel.Text = SetupStrings.StaffSetupControl_SecurityHeaderLabelText;
            _groupPrivilegesLabel.Text = SetupStrings.StaffSetupControl_SecurityPrivilegesLabelText;
            _memberOfLabel.Text = SetupStrings.StaffSetupControl_SecurityMemberofLabelText;
            _resetPasswordButton.Text = SetupStrings.StaffSetupControl_RatesResetPasswordLabelText;

            #endregion

            #region Custom Field Tab

            _customFieldsTabPage.Text = SetupStrings.StaffSetupControl_CustomFieldsTabPageText;
            #endregion

            _memoTabPage.Text = SetupStrings.StaffSetupControl_NotesTabPageText;
            _editMultipleLabel.Text = StringFormatter.Format(SetupStrings.StaffSetupControl_EditMultipleStaffLinkLabelText, pluralTerm);

            // Auto scroll width follows the main tab layout's preferred width, while the existing
            // minimum scroll height is kept.
            Tools.SetAutoScroll(_tableLayoutPanelMainTab,
                new Size(_tableLayoutPanelMainTab.PreferredSize.Width, _tableLayoutPanelMainTab.AutoScrollMinSize.Height));

            SetRateListPanelPreferredSize();
            // The width covers the edit-multiple link only while it is visible. For example, a
            // link at X 10 with width 120 and a button panel 200 wide gives 330; a hidden link
            // gives 200.
            _detailBottomPanel.MinimumSize = new Size(
                (_editMultipleLabel.Visible ? _editMultipleLabel.Location.X + _editMultipleLabel.Width : 0) +
                _detailButtonPanel.PreferredSize.Width,
                _detailButtonPanel.MinimumSize.Height);

            // Each top-level privilege node is translated through its DescriptionGetter.
            foreach (var node in _groupPrivilegesUltraTree.Nodes)
            {
                SecurityTreeView.TranslateNode(node, "DescriptionGetter");
            }
            // Column captions are set on the facade for each of the eight staff-related entities
            // it holds.
            DesktopEntityExtensions.SetCaptions(uiCulture, _staffSetupFacade, StaffEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, _staffSetupFacade, StaffAreaRatingEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, _staffSetupFacade, StaffBenefitEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, _staffSetupFacade, StaffBenefitEntryEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, _staffSetupFacade, StaffBillingRateEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, _staffSetupFacade, StaffRateTableEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, _staffSetupFacade, StaffSecurityGroupEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, _staffSetupFacade, StaffTargetRangeEntity.Instance);

            // set columns's visible header caption
            DataTable staffAreaRatingTable = _staffSetupFacade.StaffAreaRatingTable;
            // Adding is guarded because ExtendedProperties rejects a duplicate key, which a second
            // translation would otherwise cause.
            if (!staffAreaRatingTable.ExtendedProperties.Contains("DisplayTableName"))
            {
                staffAreaRatingTable.ExtendedProperties.Add("DisplayTableName", SetupStrings.StaffSetupControl_SkillsTabPageText);
            }
            // The skills key column is captioned with the skills tab text.
            staffAreaRatingTable.Columns[StaffAreaRatingEntity.StaffAreaRatingKey].Caption = SetupStrings.StaffSetupControl_SkillsTabPageText;
        }

        /// <summary>
        /// A request keyed by contact is turned into a staff request by looking up the staff_KEY
        /// that shares that contact_KEY in the Staff table. Every other key column passes straight
        /// to the base load.
        /// </summary>
        public override bool LoadItem(string primaryKeyColumn, int primaryKey)
        {
            if (primaryKeyColumn == "contact_KEY")
            {
                primaryKeyColumn = "staff_KEY";
                primaryKey = ConvertContactKeyToPrimaryKey(
                    "Staff",
                    "staff_KEY",
                    "contact_KEY",
                    primaryKey);
            }
            // Any other column and key reach the base load unchanged.
            return base.LoadItem(primaryKeyColumn, primaryKey);
        }

        #region Preference Handling

        /// <summary>
        /// Re-applies user preferences to controls the base class does not handle.
        /// </summary>
        public override void HandleUserPreferences()
        {
            base.HandleUserPreferences();
            // The status, department, type and billing rate type drop-downs all take the alternate
            // row color preference.
            _statusDropDownList.UseAlternateRowColor = UserPreferences.Instance.UseAlternateRowColor;
            _departmentDropDownList.UseAlternateRowColor = UserPreferences.Instance.UseAlternateRowColor;
            _typeDropDownList.UseAlternateRowColor = UserPreferences.Instance.UseAlternateRowColor;
            _billingRateTypeDropDownList.UseAlternateRowColor = UserPreferences.Instance.UseAlternateRowColor;
            UserPreferences userPreferences = UserPreferences.Instance;
            // With Enter-as-Tab on, the memo editor does not accept Return, so Enter does not
            // insert a new line there.
            _memoUltraTextEditor.AcceptsReturn = !userPreferences.EnterAsTab;
          
        }
        #endregion

        #region Data Refresh

        /// <summary>
        /// Re-reads the list, the shared drop-down lists and the current staff row's data.
        /// </summary>
        public void RefreshData()
        {
           
            // The list is reloaded only when there are no unsaved edits and no item is being
            // added.
            if (!IsDirty && !AddingItem)
            {
                RefreshList();
            }

            // refresh the drop down lists
            DropDownListManagerBase dropDownListManager = DropDownListManagerBase.Instance;
            // The office, department, billing rate type and filter lists are refreshed on every
            // call, dirty or not.
            dropDownListManager.RefreshData("Office");
            dropDownListManager.RefreshData("Department");
            dropDownListManager.RefreshData("Billing_Rate_Type");
            dropDownListManager.RefreshData("Filter");

            // A position of -1 means no row is current, in which case nothing below runs.
            if (_staffBindingManager.Position >= 0)
            {
                // The key is read from the row behind the binding manager's current item and cast
                // to int.
                int staffKey = (int)((DataRowView)_staffBindingManager.Current).Row["staff_KEY"];

                // The dirty flag goes to the facade load, which can then act on whether unsaved
                // edits exist.
                _staffSetupFacade.Load(staffKey, IsDirty);
                _securityGroupSetupFacade.Load();
                LoadStaffSecurityGroups();

                LoadPhotograph();

                _contactSetupControl.RefreshData();

                _customValueGrid.RefreshData();
                // The targets view is refreshed only while no unsaved edits are pending.
                if (!IsDirty)
                {
                    _staffTargetView.Refresh(true);
                }
                // The rate controls' state follows whether the enter button is currently enabled.
                RefreshRateState(_enterButton.Enabled);
            }
        }
        #endregion

        #region LinkMethods 

        /// <summary>
        /// Records the current list row's staff_KEY and the selected tab so a link can return to
        /// the same place.
        /// </summary>
        public override void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.GetLinkInfo(setupLinkInfo);
            setupLinkInfo.InitialItemKey = GetCurrentValueFromList("staff_KEY");
            setupLinkInfo.TabSelectedIndex = _staffTabControl.SelectedIndex;
        }

        /// <summary>
        /// Reactivates the linked staff row and tab, then reloads that row's security groups and
        /// photograph.
        /// </summary>
        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);
            ActivateRow("staff_KEY", setupLinkInfo, _staffTabControl);
            LoadStaffSecurityGroups();
            LoadPhotograph();
        }

        #endregion
    }
}
