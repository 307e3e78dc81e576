/*
 * Builds the client setup screen when it loads and provides the handlers that keep client, contact
 * and engagement editing in step. OnLoad initializes the client facade, applies the user's
 * privileges, configures the pick lists and report-format lists, and binds each detail editor to a
 * "Client.<column>" path on the facade. It also registers the search grid's list and the facade's
 * Client list with the base class's binding-manager collections. Populating the search results and
 * setting the bill-to check box are posted with BeginInvoke, so they run only after OnLoad
 * returns. The facade is the shared data source for the bindings, the contact control and the
 * links control, and edit commits and cancels reach the contact and engagement controls before the
 * base class.
 */
using TelveTro.Common.Glossary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Office;
using TelveTro.Practice;
using TelveTro.Practice.Images;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using EWSoftware.PDI.Objects;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using static TelveTro.PracticeSchema.ServiceManager;
using ClientSetupFacade = TelveTro.Practice.Core.Facade.ClientSetupFacade;
using ConfigurationSettings = System.Configuration.ConfigurationSettings;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ClientSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        protected override void OnLoad(EventArgs e)
        {
            // The base class loads first, so its own setup is in place before this control adds
            // bindings and binding managers on top of it.
            base.OnLoad(e);

            // Everything below touches the data service, privileges and bindings, so it is skipped
            // when the control is hosted by the Windows Forms designer.
            if (!this.DesignMode)
            {
                if (Parent != null)
                {
                    // assume we are in a multiple screen setup (ScreenContainerPanel)
                    _projectGrid.AllowPrintRoutingSheet = Parent.Parent is ScreenContainerPanel;
                }

                // The facade is initialized before any binding is added, because every binding
                // below and the Client binding manager requested further down resolve their paths
                // against it.
                _clientSetupFacade.Initialize();

                // The token is read once into a local, so all the role checks below use the same
                // authorization.
                var currentAuthorization = CurrentAuthorization;

                UpdateAllow(currentAuthorization);

                InitializeSSNControl(currentAuthorization);

                // AllowPopupMenu copies the flag set here, so the project grid's popup menu is
                // offered only to users who hold the project view role.
                _projectGrid.HasViewPermission = currentAuthorization.Privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_SchItem_Project_View);
                _projectGrid.AllowPopupMenu = _projectGrid.HasViewPermission;

                // The link is visible only when the user has the multi-client edit role and the
                // done button is hidden; if either condition fails, it stays hidden.
                _editMultipleClientsLinkLabel.Visible =
                    EditMultipleClientsScreen.HasRole() && !_doneButton.Visible;

                // Each Configure call ties a drop-down to the pick list of the named entity. The
                // same call repeats below for status, entity, referral type, referral source, won
                // reason, lost reason, lost-to and service charge.
                DropDownListManagerBase.Instance.Configure(_classDropDownList,
                    TelveTro.PracticeSchema.Entities.ClientClass.Name,
                    true);

                DropDownListManagerBase.Instance.Configure(_statusDropDownList,
                    TelveTro.PracticeSchema.Entities.ClientStatus.Name,
                    true);

                // These search boxes show the record's description rather than its key. The
                // referred-by contact box further down is the only one set to false.
                _associateSearchTextBox.UseDescriptionForDisplayMember = true;
                _officeSearchTextBox.UseDescriptionForDisplayMember = true;

                DropDownListManagerBase.Instance.Configure(_entityDropDownList,
                    TelveTro.PracticeSchema.Entities.Entity.Name,
                    true);

                _partnerSearchTextBox.UseDescriptionForDisplayMember = true;
                _managerSearchTextBox.UseDescriptionForDisplayMember = true;

                DropDownListManagerBase.Instance.Configure(_referralTypeDropDownList,
                    TelveTro.PracticeSchema.Entities.ReferralType.Name,
                    true);

                _referredByClientSearchTextBox.UseDescriptionForDisplayMember = true;
                // The referred-by client can only be picked from existing clients; adding, editing
                // and deleting from this box are turned off.
                _referredByClientSearchTextBox.AllowAdd = false;
                _referredByClientSearchTextBox.AllowEdit = false;
                _referredByClientSearchTextBox.AllowDelete = false;
                
                _referredByContactSearchTextBox.UseDescriptionForDisplayMember = false;

                DropDownListManagerBase.Instance.Configure(_referredByReferralSourceDropDownList,
                    TelveTro.PracticeSchema.Entities.ReferralSource.Name,
                    true);

                _referredByStaffSearchTextBox.UseDescriptionForDisplayMember = true;

                DropDownListManagerBase.Instance.Configure(_wonReasonDropDownList,
                    TelveTro.PracticeSchema.Entities.WonReason.Name,
                    true);

                DropDownListManagerBase.Instance.Configure(_lostReasonDropDownList,
                    TelveTro.PracticeSchema.Entities.LostReason.Name,
                    true);

                DropDownListManagerBase.Instance.Configure(_lostToDropDownList,
                    TelveTro.PracticeSchema.Entities.LostTo.Name,
                    true);

                DropDownListManagerBase.Instance.Configure(_serviceChargeDropDownList,
                    TelveTro.PracticeSchema.Entities.ServiceCharge.Name,
                    true);

                // The principal client box follows the same rules as the referred-by client box:
                // it shows descriptions and is pick-only.
                _principalClientSearchTextBox.UseDescriptionForDisplayMember = true;

                _principalClientSearchTextBox.AllowAdd = false;
                _principalClientSearchTextBox.AllowEdit = false;
                _principalClientSearchTextBox.AllowDelete = false;

                // Typing is limited to the precision of the client description column, so the text
                // cannot exceed what that column holds.
                _principalClientSearchTextBox.MaxLength = ClientEntity.DescriptionColumnDescriptor.Precision;

                // With the DropDownList style and RequireValidEntry, only one of the listed report
                // definitions can be chosen. The list shows each definition's description and
                // stores its report definition key.
                _invoiceFormatDropDownList.DropDownStyle = UltraComboStyle.DropDownList;
                _invoiceFormatDropDownList.AllowAdd = false;
                _invoiceFormatDropDownList.AllowPopupMenu = false;
                _invoiceFormatDropDownList.AllowShrinkingList = false;
                _invoiceFormatDropDownList.DisplayMember = ReportDefinitionEntity.Description;
                _invoiceFormatDropDownList.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
                _invoiceFormatDropDownList.RequireValidEntry = true;
                _invoiceFormatDropDownList.ValueMember = ReportDefinitionEntity.ReportDefinitionKeyColumnDescriptor.ColumnName;
                 _invoiceFormatDropDownList.DataMember = TelveTro.PracticeSchema.Entities.ReportDefinition.Name;
                // Rows come from the data service and are restricted to report definitions whose
                // report type key is Invoice. The statement list below uses the same settings with
                // the Statement type.
                _invoiceFormatDropDownList.DataSource = ServiceManager.CurrentDataService.Get(
                    TelveTro.PracticeSchema.Entities.ReportDefinition.Name,
                    null,
                    NameValuePair.Build(TelveTro.PracticeSchema.Fields.ReportTypeKey, Enumerations.ReportType.Invoice));

                _statementFormatDropDownList.DropDownStyle = UltraComboStyle.DropDownList;
                _statementFormatDropDownList.AllowAdd = false;
                _statementFormatDropDownList.AllowPopupMenu = false;
                _statementFormatDropDownList.AllowShrinkingList = false;
                _statementFormatDropDownList.DisplayMember = ReportDefinitionEntity.Description;
                _statementFormatDropDownList.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
                _statementFormatDropDownList.RequireValidEntry = true;
                _statementFormatDropDownList.ValueMember = ReportDefinitionEntity.ReportDefinitionKeyColumnDescriptor.ColumnName;
                _statementFormatDropDownList.DataMember = TelveTro.PracticeSchema.Entities.ReportDefinition.Name;
                _statementFormatDropDownList.DataSource = ServiceManager.CurrentDataService.Get(
                    TelveTro.PracticeSchema.Entities.ReportDefinition.Name,
                    null,
                    NameValuePair.Build(TelveTro.PracticeSchema.Fields.ReportTypeKey, Enumerations.ReportType.Statement));
                
                _principalClientSearchTextBox.AllowAdd = false;
                _principalClientSearchTextBox.AllowEdit = false;
                _principalClientSearchTextBox.AllowDelete = false;

                // The item table name is set to the Client entity before the binding managers are
                // created and registered.
                SetItemTableName(TelveTro.PracticeSchema.Entities.Client.Name);

                // This manager follows the search grid's own data source and member, so its
                // position is the current row of the search results list.
                _clientListBindingManager = _searchResultsView.BindingContext[
                    _searchResultsView.UltraGrid.DataSource,
                    _searchResultsView.UltraGrid.DataMember];

                // Asking the binding context for the facade with the Client member returns the
                // currency manager that every "Client.<column>" binding below shares. Moving its
                // position therefore moves all detail editors to another client row together.
                _clientBindingManager = BindingContext[
                    _clientSetupFacade, TelveTro.PracticeSchema.Entities.Client.Name];

                _clientBindingManager.PositionChanged += _clientBindingManager_PositionChanged;

                // The contact control uses the same facade as its data source, so contact edits
                // land in the same object the client fields are bound to.
                _clientSetupContactSetupControl.DataSource = _clientSetupFacade;

                ListBindingManagers.Add(_clientListBindingManager);
                DataBindingManagers.Add(_clientBindingManager);

                // The filter is applied now, so the deferred populate posted below runs with the
                // filter already in place.
                _searchFilterView.ApplyCurrentFilter();

                // BeginInvoke puts this work on the UI message queue, so it runs after OnLoad has
                // finished. AllowPopulateToHappen is switched on only inside that posted call,
                // immediately before Populate.
                BeginInvoke(new MethodInvoker(delegate
                {
                    _searchResultsModel.AllowPopulateToHappen = true;
                    _searchResultsModel.Populate();
                }));

                // The populate above is still pending at this point, so the first visible row is
                // read from whatever the grid already holds. If the grid has no rows, the key
                // stays null.
                int? currentClientKey = null;

                var firstRow = _searchResultsView.UltraGrid.Rows.GetRowAtVisibleIndex(0);

                if (firstRow != null)
                {
                    currentClientKey = (int?) firstRow.Cells[ClientEntity.ClientKeyColumnDescriptor.ColumnName].Value;
                }

                // The principal-client filter is set for this key before the item is loaded.
                // LoadNullableItem also receives null when the grid had no first row.
                SetPrincipalClientDropDownFilter(currentClientKey);
                LoadNullableItem(TelveTro.PracticeSchema.Fields.ClientKey.Name, currentClientKey);

                // The links control calls this expression with a linked row key to get a Client
                // query restricted to that key and reduced to the ClientId field. For key 42, it
                // asks only for the ClientId of the client whose ClientKey is 42.
                _linksControl.GetClientIdExpression = linkedRowKey => Entities.Client.Restrict(
                                                                          Fields.ClientKey == linkedRowKey).
                                                                      DropAllBut(Fields.ClientId);

                _linksControl.LinkedTableName = TelveTro.PracticeSchema.Entities.Client.Name;
                // The links control gets the shared facade and the initial client key, which may
                // be null.
                _linksControl.SetDataSource(_clientSetupFacade, currentClientKey);
                // Each binding member joins the Client table name and a column name with a dot.
                // Windows Forms then navigates from the facade into its Client list and reuses the
                // currency manager obtained above.
                _idEnhancedUltraTextEditor.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ClientIdColumnDescriptor.ColumnName));

                _sortUltraTextEditor.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.Description));

                _name1UltraTextEditor.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.Name1));

                _name2UltraTextEditor.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.Name2));

                // Both tax number boxes bind SavedValue rather than Text. Whether their display is
                // masked was already decided by InitializeSSNControl.
                _einSsnFormattedTextBox.DataBindings.Add("SavedValue", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.FederalTin));

                _individualFirstUltraTextEditor.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.IndividualFirstName));

                _individualLastUltraTextEditor.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.IndividualLastName));

                _individualDateOfBirthCalendar.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.IndividualDateOfBirth));

                _spouseFirstUltraTextEditor.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.SpouseFirstName));

                _spouseLastUltraTextEditor.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.SpouseLastName));

                _spouseDateOfBirthCalendar.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.SpouseDateOfBirth));

                _spouseSsnFormattedTextBox.DataBindings.Add("SavedValue", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.SpouseFederalTin));

                // Drop-downs bind Value, so the stored column receives the selected item's key
                // rather than its displayed text.
                _classDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ClientClassKeyColumnDescriptor.ColumnName));

                _statusDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ClientStatusKeyColumnDescriptor.ColumnName));

                _startDropDownCalendar.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.DateOpenedColumnDescriptor.ColumnName));

                _leftDropDownCalendar.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        TelveTro.PracticeSchema.ClientEntity.DateLeftColumnDescriptor.ColumnName));

                _fyeUltraComboEditor.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.FiscalYearEndMonthColumnDescriptor.ColumnName));

                _arLimitDropDownCalculator.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        TelveTro.PracticeSchema.ClientEntity.AccountsReceivableLimitColumnDescriptor.ColumnName));

                _wipLimitDropDownCalculator.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.WipLimit));

                // Search boxes bind Key, so the column receives the chosen record's key while the
                // box shows the display text configured above.
                _officeSearchTextBox.DataBindings.Add("Key", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.OfficeKeyColumnDescriptor.ColumnName));

                _entityDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.EntityKeyColumnDescriptor.ColumnName));

                // The industry code entry exposes its own IndustryCode property, and that
                // property, not Text, is what is bound.
                _industryCodeEntry.DataBindings.Add("IndustryCode", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.IndustryCodeColumnDescriptor.ColumnName));

                _partnerSearchTextBox.DataBindings.Add("Key", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.PartnerStaffKeyColumnDescriptor.ColumnName));

                _managerSearchTextBox.DataBindings.Add("Key", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ManagerStaffKeyColumnDescriptor.ColumnName));

                _associateSearchTextBox.DataBindings.Add("Key", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.AssociateStaffKeyColumnDescriptor.ColumnName));

                _referralTypeDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ReferralTypeKeyColumnDescriptor.ColumnName));

                _referredByClientSearchTextBox.DataBindings.Add("Key", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ReferredByClientKeyColumnDescriptor.ColumnName));

                _referredByContactSearchTextBox.DataBindings.Add("Key", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ReferredByContactKeyColumnDescriptor.ColumnName));

                _referredByReferralSourceDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ReferredByReferralSourceKeyColumnDescriptor.ColumnName));

                _referredByStaffSearchTextBox.DataBindings.Add("Key", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ReferredByStaffKeyColumnDescriptor.ColumnName));

                _wonDateDropDownCalendar.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.WonDateColumnDescriptor.ColumnName));

                _wonReasonDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.WonReasonKeyColumnDescriptor.ColumnName));

                _lostReasonDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.LostReasonKeyColumnDescriptor.ColumnName));

                _lostToDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.LostToKeyColumnDescriptor.ColumnName));

                // The principal client key is bound to this box's Key and also to the Text of two
                // panels. All three reflect the same column of the current client row.
                _principalClientSearchTextBox.DataBindings.Add("Key", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.PrincipalClientKeyColumnDescriptor.ColumnName));

                _panelPrincipalClient.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.PrincipalClientKeyColumnDescriptor.ColumnName));

                _principalClientUnboundPanel.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.PrincipalClientKeyColumnDescriptor.ColumnName));

                // The invoice format, statement format, days-until-due and service charge editors
                // each have a panel bound to the same column's Text, so each value has a second,
                // text-only view.
                _invoiceFormatDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.InvoiceReportDefinitionKeyColumnDescriptor.ColumnName));

                _invoiceFormatPanel.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.InvoiceReportDefinitionKeyColumnDescriptor.ColumnName));

                _statementFormatDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.StatementReportDefinitionKeyColumnDescriptor.ColumnName));

                _statementFormatPanel.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.StatementReportDefinitionKeyColumnDescriptor.ColumnName));

                _daysUntilInvoiceDueUltraCalculatorDropDown.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.DaysToDueDateColumnDescriptor.ColumnName));

                _daysUntilInvoiceDuePanel.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.DaysToDueDateColumnDescriptor.ColumnName));

                // The check box's Checked state is bound to the AssessServiceCharge column, which
                // sits alongside the service charge selection below.
                _assessServiceChargeUltraCheckEditor.DataBindings.Add("Checked", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}", 
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.AssessServiceCharge));

                _serviceChargeDropDownList.DataBindings.Add("Value", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ServiceChargeKeyColumnDescriptor.ColumnName));

                _serviceChargePanel.DataBindings.Add("Text", _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.ServiceChargeKeyColumnDescriptor.ColumnName));

                _billingInstructionsUltraTextEditor.DataBindings.Add("Text",
                    _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.BillingInstructionsColumnDescriptor.ColumnName));

                // With formatting disabled and OnPropertyChanged, each change to the text is
                // written to the row immediately rather than on validation, which is the Windows
                // Forms default. The panel below is bound to the same column in the same way.
                _billingEmailRecipientsUltraTextEditor.DataBindings.Add(
                    "Text",
                    _clientSetupFacade,
                    StringFormatter.Format(
                        "{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.BillingEmailRecipients),
                    false,
                    DataSourceUpdateMode.OnPropertyChanged);

                _billingEmailRecipientsPanel.DataBindings.Add(
                    "Text",
                    _clientSetupFacade,
                    StringFormatter.Format(
                        "{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.BillingEmailRecipients),
                    false,
                    DataSourceUpdateMode.OnPropertyChanged);

                _memoUltraTextEditor.DataBindings.Add("Text",
                    _clientSetupFacade,
                    StringFormatter.Format("{0}.{1}",
                        TelveTro.PracticeSchema.Entities.Client.Name,
                        ClientEntity.CommentsColumnDescriptor.ColumnName));


                // The multi-line editors accept Return only when EnterAsTab is off.
                // HandleUserPreferences repeats these two lines, so a later preference change is
                // also applied.
                UserPreferences userPreferences = UserPreferences.Instance;
                _billingInstructionsUltraTextEditor.AcceptsReturn = !userPreferences.EnterAsTab;
                _memoUltraTextEditor.AcceptsReturn = !userPreferences.EnterAsTab;

                // Without project view permission, the project grid is never initialized by this
                // method.
                if (HasProjectViewPermission())
                {
                    InitializeProjectGrid();
                }

                // GetValueOrDefault turns a missing setting into false, which leaves the
                // open-projects-only box unchecked.
                _clientNotePathGroupKey = _settings.GetInt32(ClientNotePathGroupKeySettingName);
                _openProjectOnlyCheckBox.Checked = _projectSettings.GetBoolean(ClientOpenProjectOnlySettingName).GetValueOrDefault();

                // ClientPositionChanged is called directly once, so the screen matches the client
                // loaded above without waiting for a PositionChanged event.
                ClientPositionChanged();

                // Posted calls run in the order they were queued, so this runs after the search
                // populate posted earlier and after OnLoad returns.
                BeginInvoke(new InitializeBillToClientCheckEditorDelegate(InitializeBillToClientCheckEditor));

                if (IsDigita)
                {
                    // The form and the current client row are supplied as lambdas, so they are
                    // read whenever the controller invokes them rather than fixed at this point.
                    // The controller's out-of-date callback is UpdateClientOutOfDate.
                    DigitaController =
                        new DigitaContactSetupController(DigitaServices)
                            .WithParentDialog(() => FindForm())
                            .WithLocalData(() => CurrentClientDataRowView)
                            .WithClientContacts(_clientSetupContactSetupControl.ClientContacts)
                            .WhenDataIsModified(() =>
                            {
                                // RefreshData runs before Edit, so editing resumes on the
                                // refreshed data.
                                RefreshData();
                                Edit();
                            })
                            .WhenEntityIsOutOfDate(UpdateClientOutOfDate);
                    // The controller's view is docked at the top of the detail panel, above the
                    // controls already in it.
                    DigitaController.View.Dock = DockStyle.Top;

                    _detailItemPanel.Controls.Add(DigitaController.View);
                }
                else
                {
                    // The controller is set explicitly to null when IsDigita is false, so no
                    // controller from an earlier load is kept.
                    DigitaController = null;
                }
            }
        }

        /// <summary>
        /// Marks the single client linked to a contact as Digita out of date, first in the database
        /// and then in the search grid. The query returns only ContactKey, ClientKey and
        /// DigitaOutOfDate for clients with that contact key. If no client or several clients
        /// match, nothing is changed.
        /// </summary>
        private void UpdateClientOutOfDate(int contactKey)
        {
            var dataService = ServiceManager.CurrentDataService;

            var ds = dataService.QueryTables(new TableQuery(
                TelveTro.PracticeSchema.Entities.Client.Name,
                Entities.Client
                    .Restrict(Fields.ContactKey == contactKey).DropAllBut(
                        Fields.ContactKey,
                        Fields.ClientKey,
                        Fields.DigitaOutOfDate
                    )));

            var tbl = ds.Tables[TelveTro.PracticeSchema.Entities.Client.Name];

            // Exactly one matching client is required; for zero or two or more rows, the flag is
            // neither written nor shown.
            if (tbl.Rows.Count == 1)
            {
                tbl.Rows[0][ClientEntity.DigitaOutOfDate] = true;

                // The service returns a data set whose errors are checked, rather than the update
                // throwing on a rejected row.
                var returnedDs = dataService.Update(ds);

                // The client key is taken from the local row, so the grid search below can find
                // the same client.
                var rowKey = tbl.Rows[0][ClientEntity.ClientKeyColumnDescriptor.ColumnName];

                if (returnedDs.HasErrors)
                {
                    // Only the first error in the returned data set is logged, and the grid is
                    // left untouched in this case.
                    TelveTro.Common.Log.Logger.Error(
                        StringFormatter.Format(
                            "Could not update the [DigitaOutOfDate] field. Errors returned were {0}",
                            DataSetTools.GetFirstError(returnedDs)));
                }
                else
                {
                    // The grid cell is set only after a successful update, and the scan stops at
                    // the first row whose ClientKey matches.
                    foreach (var row in _searchResultsView.UltraGrid.Rows)
                    {
                        if (row.Cells[ClientEntity.ClientKeyColumnDescriptor.ColumnName].Value.Equals(rowKey))
                        {
                            row.Cells[ClientEntity.DigitaOutOfDate.ColumnName].Value = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both tax number boxes are masked when the user lacks the CSP_Data_Client_Main_EIN_View
        /// role and unmasked when the user has it. The spouse box uses the same role as the main
        /// box.
        /// </summary>
        private void InitializeSSNControl(TelveTro.Common.Security.AuthorizationToken authorizationToken)
        {
            var isSsnAuthorized = authorizationToken.Privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Client_Main_EIN_View);

            _spouseSsnFormattedTextBox.ApplyMask = !isSsnAuthorized;
            _einSsnFormattedTextBox.ApplyMask = !isSsnAuthorized;
        }

        /// <summary>
        /// Strips the regeneration columns from the facade's ScheduleItemSeries table; if the table
        /// has none, it leaves the table unchanged. The column collection's name indexer returns
        /// null for an absent column, so any column already gone is skipped instead of being passed
        /// to Remove.
        /// </summary>
        private void RemoveRegenerationSchema()
        {
            var seriesTable = _clientSetupFacade.Tables[TelveTro.PracticeSchema.Entities.ScheduleItemSeries.Name];

            if (ScheduleItemSeries.ContainsRegenerationColumns(seriesTable))
            {
                foreach (DataColumn regenerateDataColumn in ScheduleItemSeries.RegenerateDataColumns)
                {
                    var column = seriesTable.Columns[regenerateDataColumn.ColumnName];
                    if (column != null)
                    {
                        seriesTable.Columns.Remove(column);
                    }
                }
            }
        }

        /// <summary>
        /// Pending edits are committed in the contact control first, then in the engagement
        /// control, and the base class result is what the caller receives.
        /// </summary>
        protected override bool OnEndCurrentEdit()
        {
            _clientSetupContactSetupControl.EndCurrentEdit();
            _engagementSetupControl.EndCurrentEdit();

            return base.OnEndCurrentEdit();
        }

        /// <summary>
        /// Cancels run in the same order as commits: contact control, engagement control, then the
        /// base class, whose result is returned.
        /// </summary>
        protected override bool OnCancelCurrentEdit()
        {
            _clientSetupContactSetupControl.CancelCurrentEdit();
            _engagementSetupControl.CancelCurrentEdit();

            return base.OnCancelCurrentEdit();
        }
        
        /// <summary>
        /// Routes the text of a new item to the ID editor or the sort editor after the base class
        /// has handled it. Empty text changes neither editor. Text longer than the client_id
        /// column's MaxLength goes to the sort editor, cut to that editor's MaxLength; otherwise it
        /// goes to the ID editor. For example, with client_id limited to 10 and the sort editor to
        /// 40, "SMITH" becomes the ID, and a 52-character name becomes a 40-character sort value. A
        /// DataColumn with no limit reports MaxLength -1, in which case every non-empty item goes
        /// to the sort editor.
        /// </summary>
        protected override void OnAddItem(string newItem)
        {
            base.OnAddItem(newItem);

            if (newItem.Length > 0)
            {
                if (newItem.Length > _clientSetupFacade.Tables[TelveTro.PracticeSchema.Entities.Client.Name].Columns["client_id"].MaxLength)
                {
                    if (newItem.Length > _sortUltraTextEditor.MaxLength)
                    {
                        _sortUltraTextEditor.Text = newItem.Substring(0, _sortUltraTextEditor.MaxLength);
                    }
                    else
                    {
                        _sortUltraTextEditor.Text = newItem;
                    }
                }
                else
                {
                    _idEnhancedUltraTextEditor.Text = newItem;
                }
            }
        }

        /// <summary>
        /// Applies the same Return handling as OnLoad, so a change to the EnterAsTab preference
        /// takes effect without reloading the control.
        /// </summary>
        public override void HandleUserPreferences()
        {
            base.HandleUserPreferences();

            UserPreferences userPreferences = UserPreferences.Instance;
            _billingInstructionsUltraTextEditor.AcceptsReturn = !userPreferences.EnterAsTab;
            _memoUltraTextEditor.AcceptsReturn = !userPreferences.EnterAsTab;

        }

        /// <summary>
        /// ClientPositionChanged runs here, so a derived override that does not call the base
        /// method skips it.
        /// </summary>
        protected virtual void OnPositionChanged(EventArgs e)
        {
            ClientPositionChanged();
        }

        /// <summary>
        /// Sets the bill-to check box from the current client row and then narrows the
        /// principal-client filter to that client; when there is no current row, nothing changes.
        /// The box is unchecked only when the principal client key equals the client's own key: for
        /// client 7 with principal 7 it is unchecked, and with principal 12 it is checked. The
        /// initializing flag is raised only while these two steps run and is cleared in finally,
        /// even if they throw.
        /// </summary>
        private void InitializeBillToClientCheckEditor()
        {
            DataRowView currentRow = CurrentClientDataRowView;

            if (currentRow != null)
            {
                object currentClientKey = currentRow[TelveTro.PracticeSchema.Fields.ClientKey.Name];

                _initializingBillToClientCheckEditor = true;

                try
                {
                    _billToPrincipalUltraCheckEditor.Checked = !Equals(currentClientKey, currentRow[TelveTro.PracticeSchema.Fields.PrincipalClientKey.Name]);
                    SetPrincipalClientDropDownFilter((int?) currentClientKey);
                }
                finally
                {
                    _initializingBillToClientCheckEditor = false;
                }
            }
        }

        /// <summary>
        /// Copies the facade's IsDirty into the control's dirty state each time the facade reports
        /// a change, in either direction.
        /// </summary>
        void ClientSetupFacade_IsDirtyChanged(object sender, EventArgs e)
        {
            SetDirty(_clientSetupFacade.IsDirty);
        }
    }
}
