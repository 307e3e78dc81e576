/*
 * Drives an office setup screen: a searchable list of offices beside detail tabs for the office's
 * ID, description and home-office flag, its contact record, and custom field values, all backed by
 * one OfficeSetupFacade. The constructor builds the search filter and search results models, and
 * OnLoad applies security, creates the two binding managers and binds the editors to the facade.
 * Each position change on the detail binding manager runs ActivityPositionChanged, which syncs the
 * home-office checkbox, the contact control and the custom field grid to the current row. The add,
 * save, delete and undo overrides coordinate the facade, the contact control and the shared lists.
 * The binding managers exist only after OnLoad has run outside design mode, so every member that
 * reads the current row needs OnLoad to have run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Reflection;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Integration.Portal;
using Infragistics.Win.UltraWinGrid;
using AppPrivileges = TelveTro.PracticeSchema.Privileges;

namespace TelveTro.Practice.Presentation.Setup
{
  public partial class OfficeSetupControl :
      DoubleSetupControlWithCachedList,
      ITranslator,
      ISetupScreenControl
  {
    #region Declarations

    /// <summary>
    /// Holds the office dataset that every editor, the error provider and the contact control bind
    /// to. Dispose releases it.
    /// </summary>
    private readonly OfficeSetupFacade _facade;

    #endregion Declarations

    #region Constructors

    public OfficeSetupControl()
    {
      // The designer controls must exist before this point, because the lines below configure the
      // error provider, the search views and the editors.
      InitializeComponent();

      _facade = new OfficeSetupFacade();
      // The facade works with the invariant culture. Translated captions come separately from
      // Formatter.CurrentUICulture in PerformTranslation.
      _facade.Locale = CultureInfo.InvariantCulture;
      _officeErrorProvider.DataSource = _facade;

      // The filter offers two searchable fields, office ID and description. Labels are lambdas, so
      // they are read again in the current UI culture each time they are shown.
      var searchFields = new SearchFilterModel("Office", null, false, string.Empty)
                           {
                             SearchFields =
                               new[]
                                 {
                                   new GridColumnDescriptor(OfficeEntity.OfficeId)
                                     {
                                       LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Office", OfficeEntity.OfficeId),
                                       SortOption = GridColumnSortOption.Normal
                                     },
                                   new GridColumnDescriptor(OfficeEntity.Description)
                                     {
                                       LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Office", OfficeEntity.Description),
                                       Width = 2
                                     }
                                 }
                           };
      _searchFilterPresenter = new SearchFilterPresenter(_searchFilterView, searchFields);

      // The results model is always created, but it is only initialized when a data service is
      // available.
      _searchResultsModel = new SearchResultsModel(false, false);
      if (!ServiceManager.IsCurrentDataServiceNull())
      {
        TelveTro.Common.Security.PrivilegesBase privileges = ServiceManager.CurrentDataService.Authorization.Privileges;
        TelveTro.Common.DataService.Expression customExpression = null;
        // Without the office view role, the results query gets an extra expression from
        // Office.Restrict(false). Otherwise customExpression stays null.
        if (!privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Office_View))
        {
          customExpression = ((TelveTro.Common.DataService.Expression)TelveTro.PracticeSchema.Entities.Office).Restrict(false);
        }

        // The key column is marked as the row key. The contact key column is carried along with an
        // empty label and zero width. Office ID and description are the visible columns.
        _searchResultsModel.Initialize(new SearchResultsModel.InitializeParameters { DataService = ServiceManager.CurrentDataService, Entity = OfficeEntity.Instance, CustomExpression = customExpression, ColumnDescriptors = new[] { new GridColumnDescriptor(OfficeEntity.OfficeKey) { IsKeyValue = true }, new GridColumnDescriptor(OfficeEntity.ContactKey) { Label = string.Empty, Width = 0 }, new GridColumnDescriptor(OfficeEntity.OfficeId) { LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Office", OfficeEntity.OfficeId), SortOption = GridColumnSortOption.Normal }, new GridColumnDescriptor(OfficeEntity.Description) { LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Office", OfficeEntity.Description), Width = 2 } }});
        var searchResultsPresenter = new SearchResultsPresenter(_searchResultsView, _searchResultsModel);
      }

      // Events
      searchFields.CabSearchFilterChanged += _searchResultsModel.OnSearchFilterChanged;

      // Custom field rows are read from the facade's Custom_Field table for the Office owner
      // table.
      _customValueGrid.OwnerTableName = "Office";
      // These replace the designer's fixed MaxLength of 11 with the schema's column lengths.
      _idEnhancedUltraTextEditor.MaxLength = TableModules.Office.OfficeIdColumnDescriptor.MaxLength;
      _descriptionUltraTextEditor.MaxLength = TableModules.Office.DescriptionColumnDescriptor.MaxLength;

      // Every change in the facade's dirty state is forwarded to the base control through
      // _facade_IsDirtyChanged.
      _facade.IsDirtyChanged += _facade_IsDirtyChanged;
    }

    #endregion Constructors

    #region Methods - Public

    public override void PerformTranslation()
    {
      // The base translation runs first, and the office-specific texts below then set their own
      // captions.
      base.PerformTranslation();

      CultureInfo culture = Formatter.CurrentUICulture;

      // Search results
      if (_searchResultsView.UltraGrid.DataSource != null)
      {
        // Column headers are only renamed once the grid has a data source, because before that
        // there is no band to address.
        UltraGridBand gridBand = _searchResultsView.UltraGrid.DisplayLayout.Bands[0];
        gridBand.Columns[OfficeEntity.OfficeId].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Office", OfficeEntity.OfficeId);
        gridBand.Columns[OfficeEntity.Description].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Office", OfficeEntity.Description);
      }

      // Primary detail fields
      _mainDetailTabPage.Text = TelveTro.Practice.Resources.Strings.OfficeSetupScreen_MainTab_Text;
      _customDetailTabPage.Text = TelveTro.Practice.Resources.Strings.OfficeSetupScreen_CustomFieldsTab_Text;
      _identificationHeaderLabel.Text = TelveTro.Practice.Resources.Strings.OfficeSetupScreen_MainTab_IdentificationHeaderLabel_Text;
      _idLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Office", OfficeEntity.OfficeId);
      _descriptionLabel.Text = DesktopEntityExtensions.GetCaption(culture, "Office", OfficeEntity.Description);

      // The menu texts are passed as lambdas, so the glossary term for an office is looked up each
      // time a menu is built, not once here.
      _customValueGrid.AddMenuItemText = () => SetupStrings.OfficeSetupControl_AddOfficeCustomFieldMenuItemText
        .Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular);

      _customValueGrid.EditMenuItemText = () => SetupStrings.OfficeSetupControl_EditOfficeCustomFieldMenuItemText
        .Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular);

      _customValueGrid.DeleteMenuItemText = () => SetupStrings.OfficeSetupControl_DeleteOfficeCustomFieldMenuItemText
        .Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular);

      Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Plural;
      ListDockText = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Plural;

      _contactInfoTabPage.Text = TelveTro.Practice.Resources.Strings.OfficeSetupScreen_ContactTab_Text.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactInfo).Singular);
      // The contact control gets the facade so it can translate its captions against the same
      // dataset.
      _contactSetupControl.PerformTranslation(_facade);

      _homeOfficeUltraCheckEditor.Text =
        TelveTro.Practice.Resources.Strings.OfficeSetupScreen_MainTab_HomeOfficeCheckBox_Text.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular);
      int charactersFitted, linesFilled;
      // MeasureString reports how many characters of the caption fit on one unwrapped line,
      // leaving 18 pixels for the check glyph.
      using (Graphics g = _homeOfficeUltraCheckEditor.CreateGraphics())
      {
        g.MeasureString(
          _homeOfficeUltraCheckEditor.Text,
          _homeOfficeUltraCheckEditor.Font,
          new SizeF(_homeOfficeUltraCheckEditor.Width - 18, _homeOfficeUltraCheckEditor.Height),
          new StringFormat(StringFormatFlags.NoWrap),
          out charactersFitted,
          out linesFilled);
      }

      // If the caption is cut off, the text width grows by the ratio of total to fitted
      // characters. Example: 40 characters with 30 fitted gives 1.333. A width of 200 leaves 182,
      // which becomes 242, so the new width is 260.
      if (charactersFitted < _homeOfficeUltraCheckEditor.Text.Length)
      {
        float multiplier = _homeOfficeUltraCheckEditor.Text.Length / (float)charactersFitted;
        int checkBoxWidth = _homeOfficeUltraCheckEditor.Width - 18;
        checkBoxWidth = (int)(checkBoxWidth * multiplier);
        _homeOfficeUltraCheckEditor.Width = checkBoxWidth + 18;
      }

      DataTable table = _facade.OfficeTable;
      // Applies the translated captions to the office table's columns, which error messages and
      // bindings on that table can show.
      DesktopEntityExtensions.SetCaptions(culture, table, OfficeEntity.Instance);
    }

    /// <summary>
    /// Reloads the current item.
    /// </summary>
    public void RefreshData()
    {
      // The list is only reloaded when there are no pending edits and no item is being added.
      if (!IsDirty && !AddingItem)
      {
        RefreshList();
      }

      // When a row is current, its office key is reloaded into the facade. The current dirty state
      // is passed along, and the contact and custom field views are then refreshed from the
      // reloaded data.
      if (_officeBindingManager.Position >= 0)
      {
        var officeKey = (int)(((DataRowView)_officeBindingManager.Current).Row[OfficeEntity.OfficeKey]);
        _facade.Load(officeKey, IsDirty);
        _contactSetupControl.RefreshData();
        _customValueGrid.RefreshData();
      }

      // Also refreshes the shared drop-down list named "Filter".
      DropDownListManagerBase.Instance.RefreshData("Filter");
    }

    public override void GetLinkInfo(SetupLinkInfo setupLinkInfo)
    {
      base.GetLinkInfo(setupLinkInfo);

      // Records the current office key and selected tab, so that SetLinkInfo can later return to
      // the same office and tab through ActivateRow.
      setupLinkInfo.InitialItemKey = GetCurrentValueFromList(OfficeEntity.OfficeKey);
      setupLinkInfo.TabSelectedIndex = _detailTabControl.SelectedIndex;
    }

    public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
    {
      base.SetLinkInfo(setupLinkInfo);

      ActivateRow(OfficeEntity.OfficeKey, setupLinkInfo, _detailTabControl);
    }

    #endregion Methods - Public
    #region Methods - Protected

    protected override string OnGetDeletePrompt()
    {
      // The prompt names the office by its ID. If the ID is empty or there is no current row, the
      // base prompt is used.
      string itemIdentifier = GetItemIdentifier();
      if (!String.IsNullOrEmpty(itemIdentifier))
      {
        return SetupStrings.OfficeSetupControl_ConfirmDeletePrompt.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular,
                                                                          itemIdentifier);
      }

      return base.OnGetDeletePrompt();
    }

    protected override string OnGetAddInsufficientSecurityPrompt()
    {
      return SetupStrings.OfficeSetupControl_InsufficientAddSecurityPrompt.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular);
    }

    protected override string OnGetEditInsufficientSecurityPrompt()
    {
      return SetupStrings.OfficeSetupControl_InsufficientEditSecurityPrompt.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular);
    }

    protected override string OnGetDeleteInsufficientSecurityPrompt()
    {
      return SetupStrings.OfficeSetupControl_InsufficientDeleteSecurityPrompt.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular);
    }

    protected override string OnGetSavePrompt()
    {
      return SetupStrings.OfficeSetupControl_DoYouWantToSaveChangesPrompt.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular);
    }

    protected override bool OnAdd()
    {
      // Dirty tracking is suspended while the blank row is created. ActivityPositionChanged skips
      // its work while the flag is set, so the position changes raised by AddNew do not touch the
      // grid or the checkbox.
      _facade.IsDirtySuspended = true;

      _detailTabControl.SelectedTab = _mainDetailTabPage;
      // A new row is added to the list first, then to the detail table. A new office contact is
      // created and its key is stored on the new office row.
      _officeListBindingManager.AddNew();

      _officeBindingManager.AddNew();
      this.CurrentOfficeDataRowView[OfficeEntity.ContactKey] = _contactSetupControl.AddNewContact(ContactType.Office, null);
      // Points the contact control at the new contact, then commits the row before dirty tracking
      // is turned back on.
      PositionContactData();

      _officeBindingManager.EndCurrentEdit();
      
      _facade.IsDirtySuspended = false;

      FinishGoingIntoAddModeForSearchResults();

      return true;
    }

    protected override bool OnDelete()
    {
      // Deleting with no current row counts as success, and nothing is removed.
      DataRowView currentDataRowView = this.CurrentOfficeDataRowView;
      if (currentDataRowView == null)
      {
        return true;
      }

      var key = (int)(currentDataRowView[OfficeEntity.OfficeKey]);
      // The row to select next is found before the delete, while the deleted row still exists in
      // the results grid.
      UltraGridRow rowAfterDelete = DetermineNextRowAfterDelete(key);
      IDataService dataService = ServiceManager.CurrentDataService;
      Expression clientRestriction = null;
      // With Practice Portal licensing and online bill pay enabled, the client restriction is read
      // from the office's contact before that contact is deleted with the office.
      if (dataService.License.IsPracticePortal && FirmSettings.Instance.OnlineBillPayEnabled)
      {
        clientRestriction = ContactSetupFacade.GetClientRestrictionFromContact(
          _facade.Tables["Contact"],
          currentDataRowView.Row.Field<int>(OfficeEntity.ContactKey));
      }

      bool delete = _facade.Delete(key);
      if (delete)
      {
        // After a successful delete, the portal mapping update starts asynchronously and the
        // cached list timestamp is reset. The next row is loaded, or the selection is cleared when
        // no row follows. The shared Office list is reloaded last.
        OnlineBillPayOperation.UpdateClientAndPortalMappingAsync(dataService, clientRestriction, false);
        ListFacade.Instance.ResetLastModifiedTime();

        object newKey = null;
        if (rowAfterDelete != null)
        {
          newKey = rowAfterDelete.Cells[OfficeEntity.OfficeKey].Value;
          _facade.Load((int)newKey, false);
        }

        _searchResultsModel.CurrentSelectionKey = newKey;

        PositionContactData();

        ListFacade.Instance.LoadList("Office", true);
      }
      else
      {
        // On failure, the facade's changes are rolled back and the hidden key combo box is set
        // back to the office's key. The contact control is then repositioned.
        _facade.RejectChanges();

        _keyComboBox.SelectedValue = key;
        PositionContactData();
      }

      return delete;
    }

    protected override void OnEditStateChanged(bool enabled)
    {
      bool readOnly = !enabled;
      _descriptionUltraTextEditor.ReadOnly = readOnly;
      _idEnhancedUltraTextEditor.ReadOnly = readOnly;
      // The home-office box can only be changed while editing an office that is not yet the home
      // office. An office that is already home cannot be unchecked here.
      _homeOfficeUltraCheckEditor.Enabled = enabled && !_homeOfficeUltraCheckEditor.Checked;

      _customValueGrid.ReadOnly = readOnly;

      IDataService dataService = ServiceManager.CurrentDataService;
      TelveTro.Common.Security.PrivilegesBase privileges = dataService.Authorization.Privileges;
      // The contact tab is editable only when editing is on and the user also holds the office
      // contact edit role.
      _contactSetupControl.Enabled = privileges.HasRole(AppPrivileges.CSP_Data_Contact_Office_Edit) && enabled;

      // Set the focus to the main tab first whenever edit mode starts, since the user
      // may have left the cursor on another tab before starting the edit operation
      if (enabled)
      {
        // If the ID editor already has focus, focus moves to the main tab page and back to the
        // editor.
        if (this.ActiveControl == _idEnhancedUltraTextEditor)
        {
          _mainDetailTabPage.Focus();
          _idEnhancedUltraTextEditor.Focus();
        }
        
        bool property = true;
        // When adding, the main tab is always shown and focused. When editing, focus only moves if
        // the active control is not already inside the selected tab.
        if (AddingItem)
        {
          _detailTabControl.SelectedTab = _mainDetailTabPage;
        }
        else
        {
          property = !IsDescendent(_detailTabControl.SelectedTab, this.ActiveControl);
        }

        if (property)
        {
          FindNextTabStop(this, _detailTabControl.SelectedTab).Focus();
        }
      }

      base.OnEditStateChanged(enabled);
    }

    private string GetItemIdentifier()
    {
      DataRowView currentDataRowView = this.CurrentOfficeDataRowView;
      if (currentDataRowView != null)
      {
        return currentDataRowView.Row.Field<string>(OfficeEntity.OfficeId);
      }

      return string.Empty;
    }

    protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
    {
      // Errors are searched in order: the facade's row error, then any tab page that reports
      // errors, then the facade's column error, then the base prompt. When a tab page has errors,
      // the still-empty row error is returned immediately.
      string rowError = _facade.GetRowError();
      if (rowError.Length <= 0)
      {
        foreach (TabPage tabPage in _detailTabControl.TabPages)
        {
          if (this.CheckTabPageForErrors(tabPage))
          {
            return rowError;
          }
        }

        rowError = _facade.GetColumnError();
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

      // Moves the hidden key combo box out of view. The designer placed it at x = 32.
      _keyComboBox.Left = -100;

      if (!this.DesignMode)
      {
        // PELNODEX Security: set readonly and enabled based on ability to modify this screen
        TelveTro.Common.Security.PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
        // Add, edit and delete are each switched on by their own office privilege. Without the
        // office contact role, the contact tab is removed entirely.
        AllowAdd = privileges.HasRole(AppPrivileges.CSP_Data_Office_Add);
        AllowEdit = privileges.HasRole(AppPrivileges.CSP_Data_Office_Edit);
        AllowDelete = privileges.HasRole(AppPrivileges.CSP_Data_Office_Delete);
        if (!privileges.HasRole(AppPrivileges.CSP_Data_Office_Contact))
        {
          _detailTabControl.TabPages.Remove(_contactInfoTabPage);
        }

        SetItemTableName("Office");

        // The facade is initialized before any binding or load below uses it.
        _facade.Initialize();

        _searchFilterView.ApplyCurrentFilter();

        // The results are populated later through the message queue, once OnLoad and the filter
        // setup have finished.
        this.BeginInvoke((MethodInvoker)(() =>
        {
          _searchResultsModel.AllowPopulateToHappen = true;
          _searchResultsModel.Populate();
        }));

        // The detail binding manager tracks the facade's Office table, and the list binding
        // manager tracks whatever the results grid is bound to. Both are registered with the base
        // control's manager lists.
        _officeBindingManager = BindingContext[_facade, "Office"];
        _officeBindingManager.PositionChanged += _officeBindingManager_PositionChanged;

        _officeListBindingManager = this._searchResultsView.BindingContext[this._searchResultsView.UltraGrid.DataSource, this._searchResultsView.UltraGrid.DataMember];

        DataBindingManagers.Add(_officeBindingManager);
        ListBindingManagers.Add(_officeListBindingManager);

        // Firm data is only loaded for users who hold the office view role.
        if (privileges.HasRole(AppPrivileges.CSP_Data_Office_View))
        {
          _facade.LoadFirm(0, false);
        }

        _contactSetupControl.Datasource = _facade;
        // The ID and description editors bind to the office_id and description columns of the
        // facade's Office table.
        _idEnhancedUltraTextEditor.DataBindings.Add("Text", _facade, "Office.office_id");
        _descriptionUltraTextEditor.DataBindings.Add("Text", _facade, "Office.description");
        _customValueGrid.SetDataBinding(_facade, "Custom_Field");

        // Runs one position sync immediately, so the checkbox, contact and custom fields match the
        // first row without waiting for a position change.
        ActivityPositionChanged();
      }
    }

    protected override bool OnLoadItem(int primaryKey, bool showMessage)
    {
      // Clears the facade and the contact control's loaded links and custom fields before loading,
      // so rows from the previous office do not stay. The first loaded row is then made current.
      _facade.ClearData();
      _contactSetupControl.ClearLoadedLinksCustomFields();
      _facade.Load(primaryKey, false);
      if (_officeBindingManager.Count > 0)
      {
        _officeBindingManager.Position = 0;
      }
      return base.OnLoadItem(primaryKey, showMessage);
    }

    public override bool LoadItem(string primaryKeyColumn, int primaryKey)
    {
      // A request keyed by contact key is turned into the matching office key before the base load
      // runs.
      if (primaryKeyColumn == OfficeEntity.ContactKey)
      {
        primaryKeyColumn = OfficeEntity.OfficeKey;
        primaryKey = ConvertContactKeyToPrimaryKey("Office", OfficeEntity.OfficeKey, OfficeEntity.ContactKey, primaryKey);
      }

      return base.LoadItem(primaryKeyColumn, primaryKey);
    }

    protected override void OnSaving(CancelEventArgs e)
    {
      // The base validation runs first. Contact auto-fill and the contact checks only run if the
      // base did not cancel.
      base.OnSaving(e);

      if (!e.Cancel)
      {
        this.AutoFillContact();

        // Contact errors cancel the save and switch to the tab that shows them. Otherwise, the
        // contact control's own OnSaving can still cancel.
        if (_contactSetupControl.HasErrorsPreventingSave)
        {
          e.Cancel = true;
          this.SetTabPageToTabWithErrors();
        }

        if (!e.Cancel)
        {
          e.Cancel = !_contactSetupControl.OnSaving(null);
        }
      }
    }

    protected override bool OnSave()
    {
      DataRowView dataRow = (DataRowView)_officeBindingManager.Current;
      // The office identifier is captured and turned into a filter before saving, so the saved row
      // can be found again in OfficeTable afterwards.
      string key = (string)dataRow[OfficeEntity.Instance.IdentifierName];
      string filter = string.Format(
        new DataSetExpressionFormatter(), 
        "{0:@} = {1}", 
        OfficeEntity.Instance.IdentifierName, 
        key);
      
      IDataService dataService = ServiceManager.CurrentDataService;
      Expression clientRestriction = null;
      // The changed contacts are read for the portal client restriction before Save, while their
      // changes are still pending.
      if (dataService.License.IsPracticePortal && FirmSettings.Instance.OnlineBillPayEnabled)
      {
        clientRestriction = ContactSetupFacade.GetClientRestrictionFromChangedContacts(
          _facade.Tables["Contact"]);
      }

      bool saved = _facade.Save();
      if (!saved)
      {
        // On failure, the contact control shows its errors and the first tab with errors is
        // selected.
        _contactSetupControl.SetErrors();
        this.SetTabPageToTabWithErrors();
        return false;
      }

      OnlineBillPayOperation.UpdateClientAndPortalMappingAsync(dataService, clientRestriction, false);
      ListFacade.Instance.ResetLastModifiedTime();

      // The saved office's key becomes the custom field grid's row key and the results selection.
      // The contact key is then taken from the saved row.
      _customValueGrid.RowKey = (int)(this.CurrentOfficeDataRowView[OfficeEntity.OfficeKey]);
      _searchResultsModel.CurrentSelectionKey = _customValueGrid.RowKey;

      DataRow[] rows = _facade.OfficeTable.Select(filter);
      if (rows.Length != 0)
      {
        _contactSetupControl.ContactKey = (int)rows[0]["contact_KEY"];
      }
      // Both the facade's own list and the shared Office list are reloaded so they reflect the
      // saved office.
      _facade.LoadList(false);
      ListFacade.Instance.LoadList("Office", true);

      return true;
    }

    protected override bool OnUndo()
    {
      // The dirty state is read before Undo, so the home-office box, contact and custom fields are
      // only refreshed when something was actually reverted.
      bool wasDirty = IsDirty;
      _facade.Undo();

      if (wasDirty)
      {
        this.UpdateHomeOffice();
        _contactSetupControl.RefreshData();
        _customValueGrid.RefreshData();
      }

      return base.OnUndo();
    }

    protected override bool OnValidateCurrentRow()
    {
      // When no office is current, for example because it was removed elsewhere, the user is told,
      // the data is refreshed and validation fails.
      if (this.CurrentOfficeDataRowView == null)
      {
        MessageBox.Show(
          this.FindForm(),
          TelveTro.Practice.Resources.Strings.OfficeSetupScreen_Prompt_OfficeNotAvailable
            .Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular),
          BrandManager.GetProductName(Formatter.CurrentUICulture),
          MessageBoxButtons.OK);

        RefreshData();
        return false;
      }

      return true;
    }

    protected override bool OnEndCurrentEdit()
    {
      // The contact control commits or cancels its own edit before the base handles the office
      // row.
      _contactSetupControl.EndCurrentEdit();
      return base.OnEndCurrentEdit();
    }

    protected override bool OnCancelCurrentEdit()
    {
      _contactSetupControl.CancelCurrentEdit();
      return base.OnCancelCurrentEdit();
    }

    protected override void OnAddItem(string newItem)
    {
      base.OnAddItem(newItem);

      // Text longer than the office ID column's MaxLength goes to the description, cut to the
      // description's maximum. Shorter text becomes the ID. Example: if the ID limit is 11 and the
      // description limit is 50, "NORTH" becomes the ID and a 60-character name gives its first 50
      // characters as the description. A DataColumn MaxLength of -1 sends every non-empty text to
      // the description.
      if (newItem.Length > 0)
      {
        if (newItem.Length > _facade.Tables["Office"].Columns[OfficeEntity.OfficeId].MaxLength)
        {
          if (newItem.Length > _descriptionUltraTextEditor.MaxLength)
          {
            _descriptionUltraTextEditor.Text = newItem.Substring(0, _descriptionUltraTextEditor.MaxLength);
          }
          else
          {
            _descriptionUltraTextEditor.Text = newItem;
          }
        }
        else
        {
          _idEnhancedUltraTextEditor.Text = newItem;
        }
      }
    }

    protected override string OnGetDeleteFailurePrompt()
    {
      // The first error recorded in the facade is shown through glossary translation. If there is
      // none, a prompt naming the office ID is used, and the base prompt comes last.
      string firstError = DataSetTools.GetFirstError(_facade);
      if (!string.IsNullOrEmpty(firstError))
      {
        return GlossaryTerms.Instance.Translate(firstError);
      }

      string item = GetItemIdentifier();
      if (!string.IsNullOrEmpty(item))
      {
        return SetupStrings.OfficeSetupControl_DeleteFailurePrompt
          .Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular, item);
      }

      return base.OnGetDeleteFailurePrompt();
    }

    protected virtual void OnPositionChanged(EventArgs e)
    {
      // Runs the position sync synchronously each time the position changes.
      ActivityPositionChanged();
    }

    #endregion Methods - Protected
    #region Private

    private void UpdateHomeOffice()
    {
      // Setting Checked raises CheckedChanged, so checking the home office also runs
      // _homeOfficeUltraCheckEditor_Click, which then disables the box.
      _homeOfficeUltraCheckEditor.Checked = (int)CurrentOfficeDataRowView[OfficeEntity.OfficeKey] == _facade.HomeOffice;
    }

    private DataRowView CurrentOfficeDataRowView
    {
      get
      {
        // Returns null when the binding manager has no current row, that is, when Position is -1.
        if (_officeBindingManager.Position == -1)
        {
          return null;
        }

        return (DataRowView)_officeBindingManager.Current;
      }
    }

    /// <summary>
    /// Handles the positioning of the contact data when the Office data is positioned.
    /// </summary>
    private void PositionContactData()
    {
      DataRowView currentDataRowView = this.CurrentOfficeDataRowView;
      // A contact key of 0 is used when there is no current office or its contact key is null.
      if ((currentDataRowView != null) && (!currentDataRowView.Row.IsNull(OfficeEntity.ContactKey)))
      {
        var contactKey = (int)(currentDataRowView[OfficeEntity.ContactKey]);
        _contactSetupControl.ContactKey = contactKey;
        return;
      }

      _contactSetupControl.ContactKey = 0;
    }

    private bool CheckTabPageForErrors(TabPage tabPage)
    {
      // The contact and custom field tabs report their own errors. Every other page, such as the
      // main tab, is checked through the office error provider.
      if (tabPage == _contactInfoTabPage)
      {
        return _contactSetupControl.HasErrors;
      }
      else if (tabPage == _customDetailTabPage)
      {
        return _customValueGrid.HasErrors;
      }
      else
      {
        return _officeErrorProvider.CheckForErrors(tabPage);
      }
    }

    private void SetTabPageToTabWithErrors()
    {
      // The current tab is kept if it has errors. Otherwise, the first other tab with errors is
      // selected. If the contact tab ends up selected, the contact control then picks its own
      // inner tab with errors.
      if (!CheckTabPageForErrors(_detailTabControl.SelectedTab))
      {
        foreach (TabPage tabPage in _detailTabControl.TabPages)
        {
          if (tabPage != _detailTabControl.SelectedTab && this.CheckTabPageForErrors(tabPage))
          {
            _detailTabControl.SelectedTab = tabPage;
            tabPage.Focus();
            break;
          }
        }
      }

      if (_detailTabControl.SelectedTab == _contactInfoTabPage)
      {
        _contactSetupControl.SetTabPageToTabWithErrors();
      }
    }

    private void AutoFillContact()
    {
      // Only a new office's contact is auto-filled. The contact row is found by the contact
      // control's current contact key.
      if (this.AddingItem)
      {
        string filter = string.Format(
          new DataSetExpressionFormatter(), 
          "{0:@} = {1}", 
          "contact_KEY",
          _contactSetupControl.ContactKey);
        DataRow[] rows = _facade.Tables["Contact"].Select(filter);
        if (rows.Length != 0)
        {
          DataRow row = rows[0];
          // A non-empty description is copied into the contact's name and file-as fields, cut to
          // each column's precision, unless the user already changed that field.
          if (_descriptionUltraTextEditor.Text.Length > 0)
          {
            if (!_contactSetupControl.UserChangedName)
            {
              row["name"] = StringTools.Truncate(_descriptionUltraTextEditor.Text, ContactEntity.NameColumnDescriptor.Precision);
            }
            
            if (!_contactSetupControl.UserChangedFileAs)
            {
              row["file_as"] = StringTools.Truncate(_descriptionUltraTextEditor.Text, ContactEntity.FileAsColumnDescriptor.Precision);
            }
          }

          // The firm's name fills the contact's company unless the user already changed it. Dirty
          // tracking is suspended for this write, and finally resets the flag even if the
          // assignment throws.
          string companyName = FirmSettings.Instance.Name1;
          if (companyName.Length > 0 && !_contactSetupControl.UserChangedCompany)
          {
            _facade.IsDirtySuspended = true;

            try
            {
              row["company"] = companyName;
            }
            finally
            {
              _facade.IsDirtySuspended = false;
            }
          }
        }
      }
    }

    #endregion Private
    #region Event Handlers

    private void _facade_IsDirtyChanged(object sender, EventArgs e)
    {
      // Mirrors the facade's dirty flag into the base control's dirty state.
      SetDirty(_facade.IsDirty);
    }

    private void _officeBindingManager_PositionChanged(object sender, EventArgs e)
    {
      DataRowView currentView = this.CurrentOfficeDataRowView;
      // While adding, a current row whose office key is not yet an int gets a unique key from the
      // facade.
      if ((this.AddingItem) && (currentView != null) && !(currentView[OfficeEntity.OfficeKey] is int))
      {
        currentView[OfficeEntity.OfficeKey] = _facade.GetOfficeUniqueKey();
      }

      // Only one deferred sync is queued until that sync runs and clears the flag.
      // OnPositionChanged below also runs the sync right away, so each change is handled
      // immediately and once more later.
      if (!_office_PositionChanging)
      {
        _office_PositionChanging = true;
        this.BeginInvoke((MethodInvoker)ActivityPositionChanged);
      }

      this.OnPositionChanged(EventArgs.Empty);
    }

    private void ActivityPositionChanged()
    {
      // Clearing the flag first lets the next position change queue a new deferred sync.
      _office_PositionChanging = false;

      // The sync is skipped when there is no current row, or while dirty tracking is suspended
      // during programmatic changes such as OnAdd.
      if (_officeBindingManager.Position >= 0 && !_facade.IsDirtySuspended)
      {
        this.UpdateHomeOffice();

        this.PositionContactData();

        // The grid is rebound to Custom_Field and keyed to the current office, so only that
        // office's custom values are edited.
        _customValueGrid.SetDataBinding(_facade, "Custom_Field");
        _customValueGrid.RowKey = (int)(this.CurrentOfficeDataRowView[OfficeEntity.OfficeKey]);
      }
    }

    private void _homeOfficeUltraCheckEditor_Click(object sender, EventArgs e)
    {
      // Unchecking does nothing here. Checking makes the current office the facade's home office,
      // if it is not already, and locks the box.
      if (_homeOfficeUltraCheckEditor.Checked)
      {
        var officeKey = (int)(this.CurrentOfficeDataRowView[OfficeEntity.OfficeKey]);
        if (_facade.HomeOffice != officeKey)
        {
          _facade.HomeOffice = officeKey;
        }

        _homeOfficeUltraCheckEditor.Enabled = false;
      }
    }

    private void _detailTabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Opening the contact tab auto-fills the new office's contact, so the filled values show
      // before saving.
      if (_detailTabControl.SelectedTab != null && _detailTabControl.SelectedTab == _contactInfoTabPage)
      {
        AutoFillContact();
      }
    }

    private void ContactSetupControl_ReloadData(object sender, EventArgs e)
    {
      // Commits pending edits, then reloads with dirty tracking suspended, so the reload itself is
      // not seen as a user change.
      EndCurrentEdit();

      _facade.IsDirtySuspended = true;
      RefreshData();
      _facade.IsDirtySuspended = false;
    }

    #endregion Event Handlers

    #region ISetupScreen Members

    Size ISetupScreenControl.Size
    {
      // Forwards the interface's Size to the control's own Size.
      get => Size;
      set => Size = value;
    }

    #endregion
  }
}
