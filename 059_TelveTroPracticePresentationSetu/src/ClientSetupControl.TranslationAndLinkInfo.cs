/*
 * Keeps a client's staff groupings current, re-applies translated captions, refreshes data and
 * saves or restores the screen position for links. SetCurrentlyEffectiveClientStaffGrouping finds
 * the grouping row in effect for a type. It then edits that row in place, appends a new row
 * starting on the given date, or does nothing. PerformTranslation sets captions from glossary
 * terms and resources, then passes translation on to child controls. GetLinkInfo records the
 * current client key, selected tab and note path group key. SetLinkInfo restores them, using
 * GetSelectedTab and ActivateTab to map between tab pages and ClientSetupControlTab values.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using ClientNoteManagement.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Services;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;


namespace TelveTro.Practice.Presentation.Setup {
  /// <summary>
  ///   Client setup control
  /// </summary>
  public partial class ClientSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl {
    /// <summary>
    /// Validates a single client staff grouping record and then adds it to the dataset being edited if neccesary.
    /// </summary>
    public static void SetCurrentlyEffectiveClientStaffGrouping( DataRow clientDataRow, DateTime today, object staffKey, string staffDescription, ClientStaffGroupingType type ) {
      // The result is used as a single row or null. Null means no grouping of this type is in
      // effect for the client on the given date.
      var currentGroupingDataRows = FindEffectiveClientStaffGrouping( clientDataRow, today, type );

      // Only create a new record if the staff key isn't a null value but is different than the existing effective staff key record
      if ( currentGroupingDataRows == null && staffKey is DBNull ) {
        return;
      } else {
        // A row is in effect here. If its staff key matches and it started on an earlier date,
        // neither branch below runs and nothing changes.
        if ( currentGroupingDataRows != null ) {
          // if the Lower Date Inclusive is the same as the search date then we just need to change the staff key
          if ( Equals( currentGroupingDataRows[ ClientStaffGroupingEntity.LowerDateInclusive ], today ) ) {
            // Writing only when the key differs leaves the row's state unchanged when the same
            // staff is picked again.
            if ( !Equals( currentGroupingDataRows[ ClientStaffGroupingEntity.StaffKey ], staffKey ) ) {
              currentGroupingDataRows[ ClientStaffGroupingEntity.StaffKey ] = staffKey;
              // The description is kept in step with the key, so the grid shows the new staff
              // without another lookup.
              currentGroupingDataRows[ ClientStaffGroupingEntity.StaffDescription ] = staffDescription;
            }
          }
          // if the staff key is different need to create a new grouping
          else if ( !Equals( currentGroupingDataRows[ ClientStaffGroupingEntity.StaffKey ], staffKey ) ) {
            // The table is found by name through the client row's DataSet. The client row must
            // belong to a table inside a DataSet that holds this table, or this line fails.
            DataTable groupingData = clientDataRow.Table.DataSet.Tables[ "Client_Staff_Grouping" ];
            DataRow newGrouping = groupingData.NewRow();
            // The new grouping is tied to the client through its client_KEY value.
            newGrouping[ ClientStaffGroupingEntity.ClientKey ] = clientDataRow[ "client_KEY" ];
            newGrouping[ ClientStaffGroupingEntity.ClientStaffGroupingTypeKey ] = type;
            newGrouping[ ClientStaffGroupingEntity.LowerDateInclusive ] = today;
            newGrouping[ ClientStaffGroupingEntity.StaffKey ] = staffKey;
            newGrouping[ ClientStaffGroupingEntity.StaffDescription ] = staffDescription;
            // Adding the row marks it as added in the shared DataSet, so it is saved with the rest
            // of the client's edits.
            groupingData.Rows.Add( newGrouping );
          }
        }
        // make the entry as a default with the date as the rundate and no upper value
        else {
          // There is no grouping of this type yet, and the staff key is not DBNull. So this
          // becomes the client's first row of this type, starting on the given date.
          DataTable groupingData = clientDataRow.Table.DataSet.Tables[ "Client_Staff_Grouping" ];
          DataRow newGrouping = groupingData.NewRow();
          newGrouping[ ClientStaffGroupingEntity.ClientKey ] = clientDataRow[ "client_KEY" ];
          newGrouping[ ClientStaffGroupingEntity.ClientStaffGroupingTypeKey ] = type;
          newGrouping[ ClientStaffGroupingEntity.LowerDateInclusive ] = today;
          newGrouping[ ClientStaffGroupingEntity.StaffKey ] = staffKey;
          newGrouping[ ClientStaffGroupingEntity.StaffDescription ] = staffDescription;
          groupingData.Rows.Add( newGrouping );
        }
      }
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||. The notes panel is reset when the note control doesn't
    /// exist yet, or when it is tagged with an int client key that differs from the current
    /// client's. The cast assumes client_KEY holds an int.
    /// </summary>
    private void _memoTabPage_VisibleChanged( object sender, EventArgs e ) {
      if ( _clientNoteControl == null || CurrentClientDataRowView != null &&
          _clientNoteControl.Tag != null && _clientNoteControl.Tag is int &&
          (int)_clientNoteControl.Tag != (int)CurrentClientDataRowView["client_KEY"] ) {
          ResetClientNotesPanel();
        return;
      }
    }

    /// <summary>
    ///   Performs the translation.
    /// </summary>
    public override void PerformTranslation() {
      // The base translation runs first, so the captions set below override anything it assigns.
      base.PerformTranslation();
      var culture = Formatter.CurrentUICulture;
      var glossaryTerms = GlossaryTerms.Instance;
      // Glossary terms are fetched once and reused, because several captions below are built from
      // the same singular and plural words.
      var contactTermSingular = glossaryTerms.GetGlossaryTerm( CustomTerm.Contact ).Singular;
      var officeTermSingular = glossaryTerms.GetGlossaryTerm( CustomTerm.Office ).Singular;
      var clientTermSingular = glossaryTerms.GetGlossaryTerm( CustomTerm.Client ).Singular;
      var clientTermPlural = glossaryTerms.GetGlossaryTerm( CustomTerm.Client ).Plural;
      Text = clientTermPlural;
      // Fill in data grid column headers if data source is loaded 
      if ( _searchResultsView.UltraGrid.DataSource != null ) {
        UltraGridBand band = _searchResultsView.UltraGrid.DisplayLayout.Bands[ 0 ];
        band.Columns[ "client_id" ].Header.Caption = culture.GetCaption( "Client", "client_id" );
        band.Columns[ "description" ].Header.Caption = culture.GetCaption( "Client", "description" );
        band.Columns[ ClientEntity.DigitaOutOfDate ].Header.ToolTipText = culture.GetCaption( "Client", ClientEntity.DigitaOutOfDate );
      }

      // Setup Tabs
      _mainTabPage.Text = SetupStrings.ClientSetupControl_MainTab;
      // This tab text is replaced later in this method by a version formatted with the contact
      // term, and the later text is the one shown.
      _contactInfoTabPage.Text = SetupStrings.ClientSetupControl_ContactInfo;
      _engagementsTabPage.Text = glossaryTerms.GetGlossaryTerm( CustomTerm.Engagement ).Plural;
      _projectTabPage.Text = glossaryTerms.GetGlossaryTerm( CustomTerm.Project ).Plural;
      _billingTabPage.Text = SetupStrings.ClientSetupControl_Billing_and_A_R;
      _linksTabPage.Text = SetupStrings.ClientSetupControl_Links;
      _customFieldsTabPage.Text = SetupStrings.ClientSetupControl_CustomFields;
      _memoTabPage.Text = SetupStrings.ClientSetupControl_Notes;
      _historyTabPage.Text = SetupStrings.ClientSetupControl_History;

      // Setup Client Detail Form

      _groupingsHeaderLabel.Text = SetupStrings.ClientSetupControl_Groupings;
      _identificationHeaderLabel.Text = SetupStrings.ClientSetupControl_Identification;
      _clientInfoHeaderLabel.Text = SetupStrings.ClientSetupControl_ClientInformation.Format( clientTermSingular );
      _clientManagementHeaderLabel.Text = SetupStrings.ClientSetupControl_ClientRetentionInformationHeader;
      _billingOptionsHeaderLabel.Text = SetupStrings.ClientSetupControl_BillingOptions;
      _arOptionsHeaderLabel.Text = SetupStrings.ClientSetupControl_A_R_options;
      _billingInstructionsHeaderLabel.Text = SetupStrings.ClientSetupControl_BillingInstructions;
      _billingDeliverysHeaderLabel.Text = SetupStrings.ClientSetupControl_Invoice_and_Statement_Delivery;
      //client info section
      _billToPrincipalUltraCheckEditor.Text = SetupStrings.ClientSetupControl_Subsidiary_ClientInClientFamily.Format( clientTermSingular );
      _classLabel.Text = SetupStrings.ClientSetupControl_Class;
      _statusLabel.Text = SetupStrings.ClientSetupControl_Status;
      // The TIN caption comes from the brand resources for the current UI culture, not from the
      // setup strings.
      _einSsnLabel.Text = Common.BrandManager.GetString( "TIN", Formatter.CurrentUICulture );
      _startLabel.Text = SetupStrings.ClientSetupControl_Start;
      _officeLabel.Text = officeTermSingular;
      _leftLabel.Text = SetupStrings.ClientSetupControl_Left;
      _fyeLabel.Text = SetupStrings.ClientSetupControl_FYE;
      _partnerLabel.Text = glossaryTerms.GetGlossaryTerm( CustomTerm.Partner ).Singular;
      //AR Section
      _wipLimitOnClientInformationLabel.Text = SetupStrings.ClientSetupControl_WipLimit;
      _associateLabel.Text = glossaryTerms.GetGlossaryTerm( CustomTerm.Associate ).Singular;
      _managerLabel.Text = glossaryTerms.GetGlossaryTerm( CustomTerm.Manager ).Singular;
      _lostToLabel.Text = SetupStrings.ClientSetupControl_LostTo;
      _entityLabel.Text = glossaryTerms.GetGlossaryTerm( CustomTerm.Entity ).Singular;
      _wonDateLabel.Text = SetupStrings.ClientSetupControl_WonDate;
      _lostReasonLabel.Text = SetupStrings.ClientSetupControl_LostReason;
      _wonReasonLabel.Text = SetupStrings.ClientSetupControl_WonReason;
      _arLimitOnClientInformationLabel.Text = SetupStrings.ClientSetupControl_AR_Limit;
      _industryCodeLabel.Text = glossaryTerms.GetGlossaryTerm( CustomTerm.Industry ).Singular;
      _referralTypeLabel.Text = SetupStrings.ClientSetupControl_ReferralType;
      _referredByLabel.Text = SetupStrings.ClientSetupControl_ReferredBy;


      _idLabel.Text = culture.GetCaption( "Client", "client_id" );
      _sortLabel.Text = culture.GetCaption( "Client", "description" );

      // Identification Section
      _name2Label.Text = SetupStrings.ClientSetupControl_Name_2;
      _spouseLabel.Text = SetupStrings.ClientSetupControl_Spouse;
      _name1Label.Text = SetupStrings.ClientSetupControl_Name_1;
      _lastLabel.Text = SetupStrings.ClientSetupControl_Last_Name;
      _dateOfBirthLabel.Text = SetupStrings.ClientSetupControl_Date_of_Birth;
      _firstLabel.Text = SetupStrings.ClientSetupControl_FirstName;
      _spouseSsnLabel.Text = SetupStrings.ClientSetupControl_SpouseSSN.Format( Common.BrandManager.GetString( "SSN", Formatter.CurrentUICulture ) );
      _individualLabel.Text = SetupStrings.ClientSetupControl_Individual;
      //billing and ar client group
      _billToLabel.Text = SetupStrings.ClientSetupControl_Bill_to_parent_Client;
      _daysUntilInvoiceDueLabel.Text = SetupStrings.ClientSetupControl_Number_of_days_until_invoice_is_due;
      _invoiceFormatLabel.Text = SetupStrings.ClientSetupControl_DefaultInvoiceFormat;
      _securePayLabel.Text = Common.BrandManager.GetString( "CS_Payment", Formatter.CurrentUICulture );
      _statementFormatLabel.Text = SetupStrings.ClientSetupControl_DefaultStatementFormat;
      var dateFormat = Formatter.CurrentCulture.DateTimeFormat;

      // Each item's DataValue is a month number used with GetMonthName. For example, DataValue 1
      // shows January in an English culture. The cast requires the values to be ints.
      foreach ( var month in _fyeUltraComboEditor.Items ) {
        month.DisplayText = dateFormat.GetMonthName( (int)month.DataValue );
      }

      _partnerHistoryButton.Text = Practice.Resources.Strings.Ellipsis;

      _billingEmailReceipentLabel.Text = SetupStrings.ClientSetupControl_Additional_E_mail_addresses;

      _securePayLinkLabel.Text = SetupStrings.ClientSetupControl_ManageClientsAccounts.Format( clientTermSingular );
      _assessServiceChargeUltraCheckEditor.Text = SetupStrings.ClientSetupControl_AssessServiceChargeUseRate.Format( glossaryTerms.GetGlossaryTerm( CustomTerm.ServiceCharge ).Singular );
      _editMultipleClientsLinkLabel.Text = SetupStrings.ClientSetupControl_EditMultipleClients.Format( clientTermPlural );
      ListDockText = clientTermPlural;
      // contactTab
      _contactInfoTabPage.Text = SetupStrings.ClientSetupControl_ContactInfo.Format( contactTermSingular );
      _engagementsTabPage.Text = glossaryTerms.GetGlossaryTerm( CustomTerm.Engagement ).Plural;
      _projectTabPage.Text = glossaryTerms.GetGlossaryTerm( CustomTerm.Project ).Plural;
      _clientManagementHeaderLabel.Text = SetupStrings.ClientSetupControl_ClientRetentionInformation.Format( clientTermSingular );


      // Refreshing with FireInitializeRow raises InitializeRow again for every row, so text set in
      // that handler is rebuilt in the new language. Invalidate then repaints the list.
      _referralTypeDropDownList.Rows.Refresh( RefreshRow.FireInitializeRow );
      _referralTypeDropDownList.Invalidate();


      // These override the check box and label text set in the client info and billing sections
      // above.
      _billToPrincipalUltraCheckEditor.Text = SetupStrings.ClientSetupControl_SubsidiaryClientInClientFamily.Format( clientTermSingular );
      _billToLabel.Text = SetupStrings.ClientSetupControl_BillToParentClient.Format( clientTermSingular );
      var serviceChargeLabelPlural = glossaryTerms.GetGlossaryTerm( CustomTerm.ServiceCharge ).Plural;
      _assessServiceChargeUltraCheckEditor.Text = SetupStrings.ClientSetupControl_AssessServiceCharge.Format( serviceChargeLabelPlural );
      _editMultipleClientsLinkLabel.Text = SetupStrings.ClientSetupControl_EditMultipleClients.Format( clientTermPlural );
      _openProjectOnlyCheckBox.Text = Practice.Resources.Strings.ManageProjectsView_OpenProjectsOnlyCheckBox.Format( glossaryTerms.GetGlossaryTerm( CustomTerm.Project ).Plural );


      //Set Captions for dataTables
      DesktopEntityExtensions.SetCaptions( culture, _clientSetupFacade, ClientEntity.Instance );

      // Child controls translate their own captions. The contact control is given the facade, so
      // its captions come from the same entity data.
      _clientSetupContactSetupControl.PerformTranslation( _clientSetupFacade );
      _engagementSetupControl.PerformTranslation();

      _projectGrid.PerformTranslation();

      _addProjectButton.Text = Common.Controls.ControlStrings.SetupView_Add_Button;
      _editProjectButton.Text = Common.Controls.ControlStrings.SetupView_Edit_Button;
      _deleteProjectButton.Text = Common.Controls.ControlStrings.SetupView_Delete_Button;
      // This replaces the secure pay link text set earlier in this method.
      _securePayLinkLabel.Text = SetupStrings.ClientSetupControl_ManageClientAccounts.Format( clientTermSingular );
      _copyContextMenu.Translate();

      // The scroll size is the preferred size, capped at the parent's client area in each
      // dimension. For example, a preferred width of 900 in a parent 700 wide gives 700.
      Tools.SetAutoScroll( _tableLayoutPanelBillingandAR, new Size(
        Math.Min( _tableLayoutPanelBillingandAR.PreferredSize.Width, _tableLayoutPanelBillingandAR.Parent.ClientSize.Width ),
        Math.Min( _tableLayoutPanelBillingandAR.PreferredSize.Height, _tableLayoutPanelBillingandAR.Parent.ClientSize.Height ) ) );

      Tools.SetAutoScroll( _tableLayoutPanelMaintab, _tableLayoutPanelMaintab.PreferredSize );

      // The minimum width is the link label's right edge, counted only when it is visible, plus
      // the button panel's preferred width. For example, a label at X 10 that is 150 wide, plus
      // 200 for the buttons, gives 360. The height follows the button panel's minimum.
      _detailBottomPanel.MinimumSize = new Size( ( _editMultipleClientsLinkLabel.Visible ? _editMultipleClientsLinkLabel.Location.X + _editMultipleClientsLinkLabel.Width : 0 )
                                                  + _detailButtonPanel.PreferredSize.Width, _detailButtonPanel.MinimumSize.Height );

      // The note control is refreshed only when a client is selected, since it is keyed by the
      // current client.
      if ( CurrentClientDataRowView != null ) {
        UpdateClientNoteControlData();
        ResetAndInitializeClientNoteControl();
      }
    }

    /// <summary>
    ///   Refreshes the data.
    /// </summary>
    public void RefreshData() {
      // The list is reloaded only when there are no pending edits and no new item is being added,
      // so unsaved work is not replaced.
      if ( !IsDirty && !AddingItem ) {
        RefreshList();
      }

      //Refresh needed data to ensure complete
      ListFacade.Instance.LoadList( "Project_Template", true );

      var dropDownManager = DropDownListManagerBase.Instance;
      dropDownManager.RefreshData( "Service_Charge" );

      _engagementSetupControl.RefreshData();
      var currentClientDataRowView = CurrentClientDataRowView;

      if ( currentClientDataRowView != null ) {
        // Field<int> requires client_KEY to hold a non-null int. The current dirty state is passed
        // on, so the item refresh can tell whether there are unsaved edits.
        int keyOfRefresh = currentClientDataRowView.Row.Field<int>( "client_KEY" );
        RefreshItemData( keyOfRefresh, IsDirty );
        // The child grids and controls refresh only when a client is loaded, because their data
        // belongs to that client.
        _clientSetupContactSetupControl.RefreshData();
        _customValueGrid.RefreshData();
        _projectGrid.RefreshMenu();
      }

      //Refresh needed data for fields in this view (not included in searchControl dataset)
      DropDownListManagerBase.Instance.RefreshData( "Filter" );
    }

    /// <summary>
    ///   Gets the link info.
    /// </summary>
    public override void GetLinkInfo( SetupLinkInfo setupLinkInfo ) {
      base.GetLinkInfo( setupLinkInfo );
      // The current client key, the selected tab as an int and the note path group key are stored,
      // so SetLinkInfo can restore the same view later.
      setupLinkInfo.InitialItemKey = GetCurrentValueFromList( "client_KEY" );
      setupLinkInfo.TabSelectedIndex = (int)GetSelectedTab();
      setupLinkInfo.ClientNoteControlPathGroupKey = ClientNotePathGroupKey;
    }

    /// <summary>
    ///   Loads the item.
    /// </summary>
    /// <param name="primaryKeyColumn"></param>
    /// <param name="primaryKey">Primary key of the next item to load</param>
    /// <returns>
    /// Returns true if the item was loaded.
    /// </returns>
    public override bool LoadItem( string primaryKeyColumn, int primaryKey ) {
      // A contact key is converted to the key of the client that owns that contact, so links from
      // contact screens open the right client.
      if ( primaryKeyColumn == "contact_KEY" ) {
        primaryKeyColumn = "client_KEY";
        primaryKey = ConvertContactKeyToPrimaryKey( "Client", "client_KEY", "contact_KEY", primaryKey );
      }

      // LoadingItem and LoadedItem bracket the base load. If base.LoadItem throws, LoadedItem is
      // not called.
      LoadingItem();
      bool retValue = base.LoadItem( primaryKeyColumn, primaryKey );
      LoadedItem();
      return retValue;
    }

    /// <summary>
    ///   Sets the link info.
    /// </summary>
    public override void SetLinkInfo( SetupLinkInfo setupLinkInfo ) {
      base.SetLinkInfo( setupLinkInfo );
      // The row is activated first, so the client is current before the tab and note settings are
      // applied.
      ActivateRow( "client_KEY", setupLinkInfo );
      // When the link has no path group key, the property is assigned again from the
      // _clientNotePathGroupKey field.
      if ( !setupLinkInfo.ClientNoteControlPathGroupKey.HasValue ) {
        ClientNotePathGroupKey = _clientNotePathGroupKey;
      }
      // BeginInvoke posts tab selection to the message queue, so it runs after the current
      // processing, including the row activation above, has finished.
      BeginInvoke( new Action<ClientSetupControlTab>( ActivateTab ), setupLinkInfo.TabSelectedIndex );
    }

    /// <summary>
    /// Maps a ClientSetupControlTab value to its page. Any value not listed falls back to the main
    /// tab.
    /// </summary>
    private void ActivateTab( ClientSetupControlTab tabSelectedIndex ) {
      TabPage activateTab;
      switch ( tabSelectedIndex ) {
        case ClientSetupControlTab.Main:
          activateTab = _mainTabPage;
          break;
        case ClientSetupControlTab.ContactInfo:
          activateTab = _contactInfoTabPage;
          break;
        case ClientSetupControlTab.Engagements:
          activateTab = _engagementsTabPage;
          break;
        case ClientSetupControlTab.Projects:
          activateTab = _projectTabPage;
          break;
        case ClientSetupControlTab.BillingAndAR:
          activateTab = _billingTabPage;
          break;
        case ClientSetupControlTab.CustomFields:
          activateTab = _customFieldsTabPage;
          break;
        case ClientSetupControlTab.Notes:
          activateTab = _memoTabPage;
          break;
        case ClientSetupControlTab.Links:
          activateTab = _linksTabPage;
          break;
        case ClientSetupControlTab.History:
          activateTab = _historyTabPage;
          break;
        default:
          activateTab = _mainTabPage;
          break;
      }
      // The tab is selected only if it is still in the tab control, so a tab that has been removed
      // is ignored.
      if ( _clientTabControl.Contains( activateTab ) ) {
        _clientTabControl.SelectTab( activateTab );
      }
    }

    /// <summary>
    /// Reverses the mapping in ActivateTab by comparing object references. A null or unrecognized
    /// selection returns Main, which matches the fallback in ActivateTab.
    /// </summary>
    private ClientSetupControlTab GetSelectedTab() {
      var selectedTab = _clientTabControl.SelectedTab;

      if ( selectedTab == _mainTabPage ) {
        return ClientSetupControlTab.Main;
      }
      if ( selectedTab == _contactInfoTabPage ) {
        return ClientSetupControlTab.ContactInfo;
      }
      if ( selectedTab == _engagementsTabPage ) {
        return ClientSetupControlTab.Engagements;
      }
      if ( selectedTab == _projectTabPage ) {
        return ClientSetupControlTab.Projects;
      }
      if ( selectedTab == _billingTabPage ) {
        return ClientSetupControlTab.BillingAndAR;
      }
      if ( selectedTab == _customFieldsTabPage ) {
        return ClientSetupControlTab.CustomFields;
      }
      if ( selectedTab == _memoTabPage ) {
        return ClientSetupControlTab.Notes;
      }
      if ( selectedTab == _linksTabPage ) {
        return ClientSetupControlTab.Links;
      }
      if ( selectedTab == _historyTabPage ) {
        return ClientSetupControlTab.History;
      }
      return ClientSetupControlTab.Main;
    }
  }
}
