/*
 * Builds the client setup screen and handles edits to client staff groupings. The constructor
 * creates the client facade, connects the search filter and search results presenters, caps editor
 * lengths at their column sizes, and hooks grid events, in that order. The other handlers react to
 * the user: they decide which tabs the current privileges allow, filter the project grid, and
 * check the billing email recipients. When an office, manager, associate or partner key changes,
 * they push the new value into the engagement table. Partner history is edited in a modal form
 * whose facade is merged back, and the client's partner is then reset to the grouping in effect
 * today. The _last* fields hold the key each search box had at its previous validation, so
 * engagements are updated only on a real change.
 */
#pragma warning disable 108
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Integration.Digita;
using TelveTro.Practice.Presentation.Properties;
using TelveTro.Practice.Presentation.View;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Practice.Reports.Design;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Web.WebView2.WinForms;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Exception = System.Exception;
using Task = System.Threading.Tasks.Task;
using System.Web;

#endregion

namespace TelveTro.Practice.Presentation.Setup {
   public partial class ClientSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
   {

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="ClientSetupControl"/> class.
      /// </summary>
      public ClientSetupControl() {
         // The copy and merge menu collections start empty; the constructor ends with
         // InitializeCopyMenu, so they are only filled after every other field set here exists.
         _copyMenuItems = new List<MenuItem>();
         _mergeMenuItems = new List<MenuItem>();
         _copyContextMenu = new ContextMenu();
         InitializeComponent();

         // Digita layout changes run right after InitializeComponent because they hide and move
         // controls that the designer code creates.
         if (ServiceManager.IsDigita) {
            InitializeComponentsForDigitaBranding();
         }

         // The facade is built with the invariant culture, its dirty-state changes go to
         // ClientSetupFacade_IsDirtyChanged, and the error provider takes the facade as its data
         // source.
         _clientSetupFacade = new ClientSetupFacade();
         _clientSetupFacade.Locale = CultureInfo.InvariantCulture;
         _clientSetupFacade.IsDirtyChanged += ClientSetupFacade_IsDirtyChanged;
         _clientErrorProvider.DataSource = _clientSetupFacade;

	      // The filter offers two search fields: client id, which is sortable, and description, at
	      // width 2. Labels come from LabelGetter lambdas, so the caption is looked up in the
	      // current UI culture each time it is read, not once here.
	      var searchFilterModel = new SearchFilterModel
		      ("Client", null, false, string.Empty) {
			      SearchFields = new[]
				      {
					      new GridColumnDescriptor(ClientEntity.ClientIdColumnDescriptor) {
						      LabelGetter = () => Formatter.CurrentUICulture.GetCaption("Client", "client_id"),
						      SortOption = GridColumnSortOption.Normal
					      },
					      new GridColumnDescriptor(ClientEntity.DescriptionColumnDescriptor) {
						      LabelGetter = () => Formatter.CurrentUICulture.GetCaption("Client", "description"),
						      Width = 2
					      }
				      }
	      };
         _searchFilterPresenter = new SearchFilterPresenter(_searchFilterView, searchFilterModel);
         // The results model is always created, but it is only initialized, and only given a
         // presenter, when a current data service exists.
         _searchResultsModel = new SearchResultsModel(false);
	      // With no data service, the model stays uninitialized and no results presenter is built,
	      // yet the filter-changed subscription further down still runs.
	      if (!ServiceManager.IsCurrentDataServiceNull()) {
		      var dataService = ServiceManager.CurrentDataService;
            _searchResultsModel.Initialize(new SearchResultsModel.InitializeParameters {
               DataService = ServiceManager.CurrentDataService,
               Entity = ClientEntity.Instance,
               CustomExpression = Entities.Client.Restrict(TableModules.Staff.OfficeSecurityClientEngagementRestriction(dataService)),
               ColumnDescriptors = new[] {
                  new GridColumnDescriptor(ClientEntity.ClientKeyColumnDescriptor) { IsKeyValue = true },
                  new GridColumnDescriptor(ClientEntity.ContactKeyColumnDescriptor) { Label = string.Empty, Width = 0 },
                  new GridColumnDescriptor(ClientEntity.DigitaOutOfDate) { Label = string.Empty, Width = ServiceManager.IsDigita ? 1 : 0 },
                  new GridColumnDescriptor(ClientEntity.ClientIdColumnDescriptor) {
                     LabelGetter = () => Formatter.CurrentUICulture.GetCaption("Client", "client_id"),
                     Width = 2,
                     SortOption = GridColumnSortOption.Normal
                  },
                  new GridColumnDescriptor(ClientEntity.DescriptionColumnDescriptor) {
                        LabelGetter = () => Formatter.CurrentUICulture.GetCaption("Client", "description"),
                        Width = 4
                     }
                  }
            });
               // The presenter is not stored in a field; it is created here only to join
               // _searchResultsView to the initialized model.
               new SearchResultsPresenter(_searchResultsView, _searchResultsModel);
	      }
	      // Each filter change raised by the filter model is passed on to the results model, which
	      // is how the search text reaches the result list.
	      searchFilterModel.CabSearchFilterChanged += _searchResultsModel.OnSearchFilterChanged;

         // Menu texts are lambdas, so the singular glossary term for a client is read each time a
         // text is requested and picks up glossary changes.
         _customValueGrid.AddMenuItemText = () => StringFormatter.Format(SetupStrings.ClientSetupControl_AddClientCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
         _customValueGrid.EditMenuItemText = () => StringFormatter.Format(SetupStrings.ClientSetupControl_EditClientCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
         _customValueGrid.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.ClientSetupControl_DeleteClientCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
         _customValueGrid.OwnerTableName = "Client";
         _customValueGrid.EnableOnTheFlyEditing = true;

         // Each editor's MaxLength is taken from its column descriptor, so typed input cannot
         // exceed what the column holds.
         _idEnhancedUltraTextEditor.MaxLength = TableModules.Client.ClientIdColumnDescriptor.MaxLength;
         _einSsnFormattedTextBox.MaxLength = TableModules.Client.FederalTinColumnDescriptor.MaxLength;
         _sortUltraTextEditor.MaxLength = TableModules.Client.DescriptionColumnDescriptor.MaxLength;
         _name1UltraTextEditor.MaxLength = TableModules.Client.Name1ColumnDescriptor.MaxLength;
         _name2UltraTextEditor.MaxLength = TableModules.Client.Name2ColumnDescriptor.MaxLength;
         _individualFirstUltraTextEditor.MaxLength = TableModules.Client.IndividualFirstNameColumnDescriptor.MaxLength;
         _individualLastUltraTextEditor.MaxLength = TableModules.Client.IndividualLastNameColumnDescriptor.MaxLength;
         _spouseFirstUltraTextEditor.MaxLength = TableModules.Client.SpouseFirstNameColumnDescriptor.MaxLength;
         _spouseLastUltraTextEditor.MaxLength = TableModules.Client.SpouseLastNameColumnDescriptor.MaxLength;
         _memoUltraTextEditor.MaxLength = TableModules.Client.CommentsColumnDescriptor.MaxLength;

         _billingEmailRecipientsUltraButton.Appearance.Image = ResourceLoader.LoadImage("address_book2");

         // Notes and project preferences use separate key-value stores; the project store holds
         // the open-projects-only flag written when that checkbox changes.
         _settings = new CommonStringKeyValueSettings("Setup.Clients.Notes");
         _projectSettings = new CommonStringKeyValueSettings("Setup.Clients.Projects");
         _historyGridControl.ScreenSettingsKey = "Setup.Clients";

         // The search grid's mouse-down and layout events are hooked here, after the results view
         // has been set up above.
         _searchResultsView.UltraGrid.MouseDown += _searchResultsView_MouseDown;
         _searchResultsView.UltraGrid.InitializeLayout += _searchResultsView_InitializeLayout;

         InitializeCopyMenu();
      }

      #endregion

      /// <summary>
      /// Hides the tax id, date of birth and industry code fields and the whole spouse group. It
      /// moves the last-name label and editor into the office label and office search columns of
      /// their own row, and moves the first-name label into the individual label's cell. The rows
      /// left empty are then given height 0. The guard makes the method a no-op outside Digita
      /// mode.
      /// </summary>
      private void InitializeComponentsForDigitaBranding() {
         if (!ServiceManager.IsDigita) {
            return;
         }
         _einSsnLabel.Visible = false;
         _einSsnFormattedTextBox.Visible = false;
         _dateOfBirthLabel.Visible = false;
         _individualDateOfBirthCalendar.Visible = false;
         _industryCodeEntry.Visible = false;
         _industryCodeLabel.Visible = false;
         // These positions are read before any control is moved: the first label's row must be
         // known before _firstLabel takes the individual label's cell, because that original row
         // is the one set to height 0 below.
         var firstNameLabelRow = _tableLayoutPanelMaintab.GetRow(_firstLabel);
         var individualLabelPositon = _tableLayoutPanelMaintab.GetCellPosition(_individualLabel);
         var lastTextEditorCellPosition = _tableLayoutPanelMaintab.GetCellPosition(_individualLastUltraTextEditor);
         // Each moved control also takes the column span of the office control whose column it
         // borrows, so it lines up with the office row layout.
         _tableLayoutPanelMaintab.SetCellPosition(_lastLabel, new TableLayoutPanelCellPosition(_tableLayoutPanelMaintab.GetColumn(_officeLabel), lastTextEditorCellPosition.Row));
         _tableLayoutPanelMaintab.SetColumnSpan(_lastLabel, _tableLayoutPanelMaintab.GetColumnSpan(_officeLabel));
         _tableLayoutPanelMaintab.SetCellPosition(_individualLastUltraTextEditor, new TableLayoutPanelCellPosition(_tableLayoutPanelMaintab.GetColumn(_officeSearchTextBox), lastTextEditorCellPosition.Row));
         _tableLayoutPanelMaintab.SetColumnSpan(_individualLastUltraTextEditor, _tableLayoutPanelMaintab.GetColumnSpan(_officeSearchTextBox));
         _tableLayoutPanelMaintab.SetCellPosition(_firstLabel, individualLabelPositon);
         _individualLabel.Visible = false;
         // Sets the height of the row the first-name label used to sit in, now that the label has
         // left it.
         _tableLayoutPanelMaintab.RowStyles[firstNameLabelRow].Height = 0;

         _spouseLabel.Visible = false;
         _spouseFirstUltraTextEditor.Visible = false;
         _spouseLastUltraTextEditor.Visible = false;
         _spouseSsnLabel.Visible = false;
         _spouseSsnFormattedTextBox.Visible = false;
         _spouseDateOfBirthCalendar.Visible = false;
         // Both spouse rows are set to height 0 after their controls are hidden.
         _tableLayoutPanelMaintab.RowStyles[_tableLayoutPanelMaintab.GetRow(_spouseLabel)].Height = 0;
         _tableLayoutPanelMaintab.RowStyles[_tableLayoutPanelMaintab.GetRow(_spouseSsnLabel)].Height = 0;

      }

      /// <summary>
      /// Turns the Digita out-of-date column in the first band into an unscaled, centred image
      /// column. A value of true shows the Digita client's out-of-date image; false, null or a
      /// non-bool value shows none. Nothing happens when the band has no such column, for example
      /// when the data service was missing and the model was never initialized.
      /// </summary>
      private void _searchResultsView_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
         var gridBand = _searchResultsView.UltraGrid.DisplayLayout.Bands[0];
         var digitaColumn = gridBand.Columns[ClientEntity.DigitaOutOfDate];
         if(digitaColumn != null) {
            digitaColumn.CellAppearance.ImageHAlign = HAlign.Center;
            digitaColumn.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Image;

            digitaColumn.Editor = new EmbeddableImageRenderer {
               ScaleImage = ScaleImage.Never,
               DataFilter = new ImageDataFilter(value =>
                  value as bool? == true ? ServiceManager.DigitaServices.GetInstance<IDigitaClient>().OutOfDateImage : null),
               DrawBorderShadow = false
            };
         }
      }

      /// <summary>
      /// The filter is applied first, the first visible row is activated, and the checkbox state is
      /// then saved to the project settings store under ClientOpenProjectOnlySettingName.
      /// </summary>
      private void openProjectOnlyCheckBox_CheckedChanged(object sender, EventArgs e) {
         FilterTrackingDescription();
         _projectGrid.ActivateFirstRow();
         _projectSettings.SetBoolean(ClientOpenProjectOnlySettingName, _openProjectOnlyCheckBox.Checked);
      }

      /// <summary>
      /// When checked, two Equals conditions joined by Or are added to the tracking description
      /// column filter of the Project band, so only NotStarted or Started projects stay visible.
      /// When unchecked, every condition on that column is cleared. Nothing happens while the grid
      /// has no data source.
      /// </summary>
      private void FilterTrackingDescription() {
         if (_projectGrid.DataSource != null) {
            var trackingDescriptionColumn = _projectGrid.DisplayLayout.Bands["Project"].ColumnFilters[ProjectEntity.TrackingDescriptionKey];
            if (_openProjectOnlyCheckBox.Checked) {
               trackingDescriptionColumn.LogicalOperator = FilterLogicalOperator.Or;
               trackingDescriptionColumn.FilterConditions.Add(FilterComparisionOperator.Equals, TrackingDescription.NotStarted);
               trackingDescriptionColumn.FilterConditions.Add(FilterComparisionOperator.Equals, TrackingDescription.Started);
            }
            else {
               trackingDescriptionColumn.FilterConditions.Clear();
            }
         }
      }

      /// <summary>
      /// Read-only editors are skipped; otherwise the billing_email_recipients value on the current
      /// client row is checked in the data service's language.
      /// </summary>
      private void _billingEmailRecipientsUltraTextEditor_Validated(object sender, EventArgs e) {
         if (_billingEmailRecipientsUltraTextEditor.ReadOnly)  {
            return;
         }
         TableModules.Client.ValidateEmail(CurrentClientDataRowView.Row, "billing_email_recipients", ServiceManager.CurrentDataService.LanguageProvider.Language);
      }

      /// <summary>
      /// Opens the Outlook address book prefilled with the current recipients. Cancelling is
      /// ignored silently and other Outlook wrapper errors are shown in a dialog. The editor text
      /// is reassigned from recipient after the call in both the success and the error case.
      /// Exception types other than OutlookComWrapperException are not caught.
      /// </summary>
      private void _billingEmailRecipientsUltraButton_Click(object sender, EventArgs e) {
         var recipient = _billingEmailRecipientsUltraTextEditor.Text;
         var messageSubject = string.Empty;
         var messageBody = string.Empty;
         try {
            Mail.PromptAddressBook(1, ref recipient, ref messageSubject, ref messageBody, false, true);
         }
         catch (OutlookComWrapperException oe) {
            if (!oe.OperationCancelled) {
               OutlookErrorForm.Show(FindForm(), oe);
            }
         }

         _billingEmailRecipientsUltraTextEditor.Text = recipient;
      }

      /// <summary>
      /// Shows and hides the tabs appropriately depending on the privileges of the current user and the office that the user is attached to.
      /// </summary>
      private void UpdateTabsVisibility([CanBeNull] DataRowView clientRow) {
         // A null row, meaning no client is selected, grants every office-dependent tab; otherwise
         // the client's office_KEY is checked against the two office view privileges. The project
         // tab ignores office rights and needs only the project view privilege and the project
         // license.
         var visibleTabPages = new List<TabPage>();
         var hasMainTabOrOtherTabs = clientRow == null || TableModules.Staff.HasOfficeRights(ServiceManager.CurrentAuthorization,
                                                                                              Privileges.CSP_Data_Client_View_MOSS,
                                                                                              Privileges.CSP_Data_Client_View_MOSO,
                                                                                              () => clientRow["office_KEY"] as int?);
         var privileges = ServiceManager.CurrentAuthorization.Privileges;
         if (hasMainTabOrOtherTabs && privileges.HasRole(Privileges.CSP_Data_Client_Main_View)) {
            visibleTabPages.Add(_mainTabPage);
            // The client management fields follow the license only when the main tab is shown; if
            // it is not shown, their visibility is left as it was.
            MakeClientManagementPanelVisible(ServiceManager.CurrentDataService.License.IsClientManagementEnabled);
         }

         if (hasMainTabOrOtherTabs && privileges.HasRole(Privileges.CSP_Data_Client_Contact)) {
            visibleTabPages.Add(_contactInfoTabPage);
         }

         if (hasMainTabOrOtherTabs && privileges.HasRole(Privileges.CSP_Data_Client_Engagement_View)) {
            visibleTabPages.Add(_engagementsTabPage);
         }

         if (HasProjectViewPermission())  {
            visibleTabPages.Add(_projectTabPage);
         }

         if (hasMainTabOrOtherTabs && privileges.HasRole(Privileges.CSP_Data_Client_Billing_View)) {
            visibleTabPages.Add(_billingTabPage);
         }

         if (hasMainTabOrOtherTabs && privileges.HasRole(Privileges.CSP_Data_Client_Links_View)) {
            visibleTabPages.Add(_linksTabPage);
         }

         if (hasMainTabOrOtherTabs && privileges.HasRole(Privileges.CSP_Data_Client_CustFields_View)) {
            visibleTabPages.Add(_customFieldsTabPage);
         }

         if (hasMainTabOrOtherTabs && privileges.HasRole(Privileges.CSP_Data_Client_Memo_View)) {
            visibleTabPages.Add(_memoTabPage);
         }

         if (hasMainTabOrOtherTabs && privileges.HasRole(Privileges.CSP_Data_Client_History)) {
            visibleTabPages.Add(_historyTabPage);
         }

         // Pages are rebuilt only when the number of allowed tabs differs from the number shown,
         // for example when a user with rights for the main and contact tabs only moves from no
         // selected client (all tabs) to a client in another office.
         if (visibleTabPages.Count != _clientTabControl.TabPages.Count) {
            _clientTabControl.TabPages.Clear();
            _clientTabControl.TabPages.AddRange(visibleTabPages.ToArray());
         }
      }

      /// <summary>
      /// Every client management control (the referral, lost, won and referred-by fields and the
      /// header label) is set to the same visibility.
      /// </summary>
      private void MakeClientManagementPanelVisible(bool value) {
         _refferedByPanel.Visible = value;
         _referralTypeLabel.Visible = value;
         _referralTypeDropDownList.Visible = value;
         _lostReasonDropDownList.Visible = value;
         _lostReasonLabel.Visible = value;
         _lostToDropDownList.Visible = value;
         _lostToLabel.Visible = value;
         _wonReasonDropDownList.Visible = value;
         _wonReasonLabel.Visible = value;
         _wonDateDropDownCalendar.Visible = value;
         _wonDateLabel.Visible = value;
         _referredByLabel.Visible = value;
         _clientManagementHeaderLabel.Visible = value;
      }

      /// <summary>
      /// The privilege and the license must both be present; either one alone hides the project
      /// tab.
      /// </summary>
      private static bool HasProjectViewPermission() {
         return ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_View) && ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;
      }

      private void _partnerHistoryButton_Click(object sender, EventArgs e) {
         DisplayStaffGroupingHistoryForm();
      }

      /// <summary>
      /// The current row must exist and hold an int client_KEY. The history form gets the shared
      /// facade, edits partner groupings and is read-only whenever the partner box is; its Saving
      /// event merges changes back, and the using block disposes it after the modal dialog closes.
      /// </summary>
      private void DisplayStaffGroupingHistoryForm() {
         var clientKey = (int)CurrentClientDataRowView["client_KEY"];
         using (var form = new ClientStaffGroupingHistoryForm()) {
            form.Screen.ClientKey = clientKey;
            form.Screen.ClientStaffGroupingType = ClientStaffGroupingType.Partner;
            form.Screen.ReadOnly = _partnerSearchTextBox.ReadOnly;
            form.Screen.SetDataBinding(_clientSetupFacade);
            form.Screen.Saving += form_Saving;
            form.ShowDialog();
         }
      }

      /// <summary>
      /// Acts only when the history screen's facade is dirty. The filter limits work to this
      /// client's rows of the edited grouping type. RemoveDeletedRows runs before Merge, and it is
      /// passed the shared table, the edited table, the key column and that filter.
      /// </summary>
      private void form_Saving(object sender, CancelEventArgs e) {
         var screen = (ClientStaffGroupingHistoryScreen)sender;
         if (screen.ClientFacade != null && screen.ClientFacade.IsDirty) {
            string deletedFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
                                                 ClientStaffGroupingEntity.ClientKey, screen.ClientKey,
                                                 ClientStaffGroupingEntity.ClientStaffGroupingTypeKey,
                                                 (int)screen.ClientStaffGroupingType);

            ProjectSetupScreen.RemoveDeletedRows(_clientSetupFacade.Tables["Client_Staff_Grouping"],
                                                 screen.ClientFacade.Tables["Client_Staff_Grouping"],
                                                 ClientStaffGroupingEntity.ClientStaffGroupingKey, deletedFilter);

            // Merging brings added and changed grouping rows into the shared facade, so the lookup
            // below sees the edited history.
            _clientSetupFacade.Merge(screen.ClientFacade);

            // Save the new value, if any.
            DataRowView clientDataRowView = CurrentClientDataRowView;
            // The partner key is always rewritten from the history in effect today, DBNull when
            // none applies. EndEdit then commits it so the row view shows the result at once.
            var effectiveToday = FindEffectiveClientStaffGrouping(clientDataRowView.Row, DateTime.Today, screen.ClientStaffGroupingType);
            if (effectiveToday == null) {
               clientDataRowView["partner__staff_KEY"] = DBNull.Value;
            }
            else {
               clientDataRowView["partner__staff_KEY"] = effectiveToday[ClientStaffGroupingEntity.StaffKey];
            }
            clientDataRowView.EndEdit();
         }
      }

      /// <summary>
      /// Engagements are updated only when a client row exists, the key is an int, the box is
      /// editable, and the key differs from the last one seen; a key going from 5 to 7 applies
      /// once, and a repeat 7 does nothing. _lastOffice is updated whatever the outcome.
      /// </summary>
      private void _officeSearchTextBox_Validated(object sender, EventArgs e) {
         var clientDataRowView = CurrentClientDataRowView;
         if (clientDataRowView != null && _officeSearchTextBox.Key is int && !_officeSearchTextBox.ReadOnly) {
            if (!_officeSearchTextBox.Key.Equals(_lastOffice)) {
               EngagementControl.ApplyGroupingTypeValues(clientDataRowView.Row, "office_KEY", _clientSetupFacade.Tables["Engagement"]);
            }
         }
         _lastOffice = _officeSearchTextBox.Key;
      }

      /// <summary>
      /// Same pattern as the office box, applied to manager__staff_KEY and tracked in
      /// _lastManagerStaff.
      /// </summary>
      private void _managerSearchTextBox_Validated(object sender, EventArgs e) {
         var clientDataRowView = CurrentClientDataRowView;
         if (clientDataRowView != null && _managerSearchTextBox.Key is int && !_managerSearchTextBox.ReadOnly) {
            if (!_managerSearchTextBox.Key.Equals(_lastManagerStaff)) {
               EngagementControl.ApplyGroupingTypeValues(clientDataRowView.Row, "manager__staff_KEY", _clientSetupFacade.Tables["Engagement"]);
            }
         }
         _lastManagerStaff = _managerSearchTextBox.Key;
      }

      /// <summary>
      /// Same pattern as the office box, applied to associate__staff_KEY and tracked in
      /// _lastAssociateStaff.
      /// </summary>
      private void _associateSearchTextBox_Validated(object sender, EventArgs e) {
         var clientDataRowView = CurrentClientDataRowView;
         if (clientDataRowView != null && _associateSearchTextBox.Key is int && !_associateSearchTextBox.ReadOnly) {
            if (!_associateSearchTextBox.Key.Equals(_lastAssociateStaff)) {
               EngagementControl.ApplyGroupingTypeValues(clientDataRowView.Row, "associate__staff_KEY", _clientSetupFacade.Tables["Engagement"]);
            }
         }
         _lastAssociateStaff = _associateSearchTextBox.Key;
      }

      /// <summary>
      /// Runs only while the enter button is enabled. Before the engagements are updated, the
      /// partner change is recorded as a staff grouping effective today, using the row's previous
      /// partner key and the box's description.
      /// </summary>
      private void _partnerSearchTextBox_Validated(object sender, EventArgs e) {
         if (!_enterButton.Enabled) {
            return;
         }

         var clientDataRowView = CurrentClientDataRowView;
         object oldPartnerKey = clientDataRowView["partner__staff_KEY"];
         DateTime effectiveDate = DateTime.Today;
         SetCurrentlyEffectiveClientStaffGrouping(clientDataRowView.Row, effectiveDate, oldPartnerKey, _partnerSearchTextBox.Description, ClientStaffGroupingType.Partner);

         if (clientDataRowView != null && _partnerSearchTextBox.Key is int && !_partnerSearchTextBox.ReadOnly) {
            if (!_partnerSearchTextBox.Key.Equals(_lastPartnerStaff)) {
               EngagementControl.ApplyGroupingTypeValues(clientDataRowView.Row, "partner__staff_KEY", _clientSetupFacade.Tables["Engagement"]);
            }
         }
         _lastPartnerStaff = _partnerSearchTextBox.Key;
      }

      /// <summary>
      /// Returns the client's grouping of the given type with the latest LowerDateInclusive on or
      /// before today, or null if none exists. With rows starting 30 and 10 days ago and one
      /// starting tomorrow, the row from 10 days ago is chosen, because the future row fails the
      /// date filter and the descending order puts the later start first.
      /// </summary>
      private static DataRow FindEffectiveClientStaffGrouping(DataRow clientDataRow, DateTime today, ClientStaffGroupingType type) {
         return (from DataRow row in clientDataRow.GetChildRows(@"FK_Client_Staff_Grouping__Client")
                 where type == row.Field<ClientStaffGroupingType>(ClientStaffGroupingEntity.ClientStaffGroupingTypeKey)
                 where (DateTime)row[ClientStaffGroupingEntity.LowerDateInclusive] <= today
                 orderby row[ClientStaffGroupingEntity.LowerDateInclusive] descending
                 select row).FirstOrDefault();
      }
   }
}
