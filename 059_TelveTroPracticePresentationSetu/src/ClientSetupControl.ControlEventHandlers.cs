/*
 * Handles the UI events of the client setup screen. It keeps editor states, read-only flags and
 * tab stops in step with the bound client row, and writes derived values back into that row. The
 * billing checkboxes switch which billing fields can be edited. The left-date and status
 * validators move the client between active and inactive and carry that change over to its
 * engagements in the facade's Engagement table. The entity drop-down offers project templates and
 * generates engagements and projects for the ones chosen. Position changes reload the client
 * through a deferred call guarded by _clientPositionChanging, and _lastStatus and _lastEntity hold
 * the last handled values so that a validator acts only once per change.
 */
#region

using System;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration.Digita;
using TelveTro.Practice.Presentation.Setup.DeleteDetails;
using TelveTro.Practice.Reports.Design;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using EWSoftware.PDI.Objects;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using JetBrains.Annotations;
using ProjectTemplateEntity = TelveTro.PracticeSchema.ProjectTemplateEntity;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Control for manipulating the Client screen.
    /// </summary>
    public partial class ClientSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        /// <summary>
        /// When bill-to-principal is checked, the principal search box replaces the unbound panel,
        /// and the client's own invoice, statement, due-days and service-charge editors become
        /// read-only. Unchecking reverses this and points the row's principal key back at the
        /// client's own key.
        /// </summary>
        private void _billToPrincipalUltraCheckEditor_CheckedValueChanged(object sender, EventArgs e)
        {
            _principalClientUnboundPanel.Visible = !_billToPrincipalUltraCheckEditor.Checked;

            _principalClientSearchTextBox.Visible = _billToPrincipalUltraCheckEditor.Checked;

            // Read-only states and the row's principal key are changed only while the checkbox is
            // enabled. Visibility above and tab stops below are set whether or not it is enabled.
            if (_billToPrincipalUltraCheckEditor.Enabled)
            {
                _principalClientSearchTextBox.ReadOnly = !_billToPrincipalUltraCheckEditor.Checked;
                _invoiceFormatDropDownList.ReadOnly = _billToPrincipalUltraCheckEditor.Checked;
                _statementFormatDropDownList.ReadOnly = _billToPrincipalUltraCheckEditor.Checked;
                _daysUntilInvoiceDueUltraCalculatorDropDown.ReadOnly = _billToPrincipalUltraCheckEditor.Checked;
                _assessServiceChargeUltraCheckEditor.Enabled = !_billToPrincipalUltraCheckEditor.Checked;
                // Service charge is editable only when bill-to-principal is unchecked and assess
                // service charge is checked. For example, unchecked bill-to-principal with assess
                // also unchecked still gives ReadOnly true.
                _serviceChargeDropDownList.ReadOnly = _billToPrincipalUltraCheckEditor.Checked ||
                                                      !_assessServiceChargeUltraCheckEditor.Checked;

                if (_billToPrincipalUltraCheckEditor.Checked)
                {
                    // While _initializingBillToClientCheckEditor is set, checking the box leaves
                    // the row's principal key and the search box key untouched, so a value already
                    // in the row is not cleared.
                    if (!_initializingBillToClientCheckEditor)
                    {
                        CurrentClientDataRowView["principal__client_KEY"] = DBNull.Value; // make sure the check for null in the binding does not bomb out as we switch back and forth from unchecked back to checked
                        _principalClientSearchTextBox.Key = DBNull.Value;
                    }
                }
                else
                {
                    // Unchecked means the client is its own principal, so principal__client_KEY
                    // takes the row's own client_KEY. The write is skipped when the two already
                    // match, so the field is not reassigned needlessly.
                    var clientKey = CurrentClientDataRowView["client_KEY"];
                    if (!clientKey.Equals(CurrentClientDataRowView["principal__client_KEY"]))
                    {
                        CurrentClientDataRowView["principal__client_KEY"] = clientKey;
                    }

                    _principalClientSearchTextBox.Key = clientKey;
                }
            }

            // Tab stops follow the mode: the principal search box is reachable only when checked,
            // and the client's own billing editors only when unchecked.
            _principalClientSearchTextBox.TabStop = _billToPrincipalUltraCheckEditor.Checked;
            _invoiceFormatDropDownList.TabStop = !_billToPrincipalUltraCheckEditor.Checked;
            _statementFormatDropDownList.TabStop = !_billToPrincipalUltraCheckEditor.Checked;
            _daysUntilInvoiceDueUltraCalculatorDropDown.TabStop = !_billToPrincipalUltraCheckEditor.Checked;
            _assessServiceChargeUltraCheckEditor.TabStop = !_billToPrincipalUltraCheckEditor.Checked;

            // Service charge gets a tab stop only when billing is the client's own and charging is
            // turned on, matching its read-only rule above.
            _serviceChargeDropDownList.TabStop =
                !_billToPrincipalUltraCheckEditor.Checked && _assessServiceChargeUltraCheckEditor.Checked;
        }

        /// <summary>
        /// The assess checkbox is disabled while bill-to-principal is checked, so in that mode this
        /// handler leaves the service charge list read-only and changes only its tab stop.
        /// </summary>
        private void _assessServiceChargeUltraCheckEditor_CheckedValueChanged(object sender, EventArgs e)
        {
            if (_assessServiceChargeUltraCheckEditor.Enabled)
            {
                _serviceChargeDropDownList.ReadOnly = !_assessServiceChargeUltraCheckEditor.Checked;
            }

            _serviceChargeDropDownList.TabStop = _assessServiceChargeUltraCheckEditor.Checked;
        }

        private void _clientBindingManager_PositionChanged(object sender, EventArgs e)
        {
            var currentRecord = CurrentClientDataRowView;

            // A new record without an integer key gets one from the facade as soon as it becomes
            // current. Later code that reads client_KEY, such as the principal key assignment and
            // the engagement filters, then finds an int.
            if (InAdd && currentRecord != null && !(currentRecord["client_KEY"] is int))
            {
                currentRecord["client_KEY"] = _clientSetupFacade.GetClientUniqueKey();
            }

            // While adding, ClientPositionChanged runs at once. Otherwise it is posted with
            // BeginInvoke and the flag is set first, so further position changes that arrive while
            // the flag is set post no extra call.
            if (AddingItem)
            {
                ClientPositionChanged();
            }
            else if (!_clientPositionChanging)
            {
                _clientPositionChanging = true;
                BeginInvoke(new MethodInvoker(ClientPositionChanged));
            }
        }

        /// <summary>
        /// Tab-specific work runs when a tab is selected: the contact tab is auto-filled and
        /// initialized, the engagement grid restores its settings, and history loads for the
        /// current client.
        /// </summary>
        private void _clientTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            var tabPage = _clientTabControl.SelectedTab;
            if (tabPage != null)
            {
                if (tabPage == _contactInfoTabPage)
                {
                    AutoFillContact();

                    _clientSetupContactSetupControl.Initialize();
                }
                else if (tabPage == _engagementsTabPage)
                {
                    _engagementSetupControl.SettingsRestore();
                }
                else if (tabPage == _billingTabPage)
                {
                    // The secure pay label and link are shown when either card or ACH processing
                    // is enabled; SecurePayLinkLabelClick then decides which of the two to open.
                    _securePayLabel.Visible =
                        FirmSettings.Instance.EnableCreditCardProcessing || FirmSettings.Instance.EnableAchProcessing;
                    _securePayLinkLabel.Visible = _securePayLabel.Visible;
                }
                else if (tabPage == _historyTabPage)
                {
                    // History is loaded only when CurrentClientKey has a value.
                    var clientKey = CurrentClientKey;
                    if (clientKey.HasValue)
                    {
                        LoadHistoryTab(clientKey.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Sets up the invoice format drop-down grid. Column headers are hidden, and every column
        /// except description is hidden, with description sorted ascending.
        /// </summary>
        private void InvoiceFormat_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            e.Layout.Bands[0].ColHeadersVisible = false;

            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                if (column.Key == "description")
                {
                    column.SortIndicator = SortIndicator.Ascending;
                }
                else
                {
                    column.Hidden = true;
                }
            }

            // list only report definitions of the same report type as the system invoices report
            var invoiceTypeFilter = e.Layout.Bands[0].ColumnFilters["report_type_KEY"].FilterConditions
                .Add(FilterComparisionOperator.Equals, ReportType.Invoice);

            invoiceTypeFilter.Tag = "SYSTEM_INVOICES";

            // This second condition is on a different column, so it is added alongside the report
            // type filter. Rows must be of invoice type and also have a null parent report
            // definition.
            var subReportFilter = e.Layout.Bands[0]
                .ColumnFilters["parent__report_definition_KEY"].FilterConditions
                .Add(FilterComparisionOperator.Equals, DBNull.Value);
            subReportFilter.Tag = "SYSTEM_NO_SUBREPORTS";
        }

        /// <summary>
        /// Same setup as InvoiceFormat_InitializeLayout, except the report type filter uses
        /// ReportType.Statement.
        /// </summary>
        private void StatementFormat_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            e.Layout.Bands[0].ColHeadersVisible = false;

            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                if (column.Key == "description")
                {
                    column.SortIndicator = SortIndicator.Ascending;
                }
                else
                {
                    column.Hidden = true;
                }
            }

            // list only report definitions of the same report type as the system statements report
            var statementTypeFilter = e.Layout.Bands[0].ColumnFilters["report_type_KEY"].FilterConditions
                .Add(FilterComparisionOperator.Equals, ReportType.Statement);

            statementTypeFilter.Tag = "SYSTEM_STATEMENTS";

            // Combined with the statement type filter, this keeps only statement definitions whose
            // parent report definition is null.
            var subReportFilter = e.Layout.Bands[0]
                .ColumnFilters["parent__report_definition_KEY"].FilterConditions
                .Add(FilterComparisionOperator.Equals, DBNull.Value);
            subReportFilter.Tag = "SYSTEM_NO_SUBREPORTS";
        }

        /// <summary>
        /// Data sharing runs only when all of these hold: the client is being edited or added, the
        /// box text differs from its Tag string, and the sharing service is enabled.
        /// PerformDataSharing is told whether the client is new.
        /// </summary>
        private void _einSsnFormattedTextBox_Validated(object sender, EventArgs e)
        {
            if (!EditingItem && !AddingItem) //When the screen is locked out then no need to performing a sharing
            {
                return;
            }

            // The box is taken from sender, so its own Tag supplies the string compared against
            // its text.
            var maskInputTextBox = sender as FormattedTextBox;
            if (maskInputTextBox == null)
            {
                return;
            }

            // Text equal to the Tag string counts as the bare mask with nothing entered, and no
            // sharing is done.
            var isEinMask = maskInputTextBox.Text == (string)maskInputTextBox.Tag;
            if (isEinMask)
            {
                return;
            }

            if (!DatasharingService.Enabled) //when datasharing is not enabled no need to performing a sharing
            {
                return;
            }

            PerformDataSharing(AddingItem);
        }

        /// <summary>
        /// Entering a left date sets the client's status key to 2 and inactivates its engagements.
        /// If ShouldCancelInactivation returns true, the date is cleared from both the editor and
        /// the row instead. Afterwards the status editor's read-only state is recomputed.
        /// </summary>
        private void _leftDropDownCalendar_Validated(object sender, EventArgs e)
        {
            const int inactiveStatus = 2;

            // Only a DateTime counts as an entered date; a null editor value skips the
            // inactivation block entirely.
            var leftDateNonNull = _leftDropDownCalendar.Value is DateTime;

            if (_clientSetupFacade != null && leftDateNonNull)
            {
                var rowView = CurrentClientDataRowView;

                //Force inactive when an inactive date has been entered unless the user has privileges to do so, and is 
                //not previously inactive
                if (rowView != null && !_statusDropDownList.ReadOnly &&
                    !inactiveStatus.Equals(_statusDropDownList.Value))
                {
                    if (!ShouldCancelInactivation(rowView.Row))
                    {
                        // The chained assignment sets the row, the drop-down and _lastStatus to 2
                        // together. Because _lastStatus now equals the drop-down value,
                        // StatusDropDownList_Validating sees no change and does not inactivate the
                        // engagements a second time.
                        rowView["client_status_KEY"] =
                            _statusDropDownList.Value = _lastStatus = inactiveStatus;
                        var clientKey = rowView["client_KEY"];

                        Engagement.InactivateEngagements(ServiceManager.CurrentDataService, _clientSetupFacade,
                            clientKey);
                    }
                    else
                    {
                        // Resetting the flag lets the read-only rule below unlock the status
                        // editor when inactivation was cancelled and the date removed.
                        leftDateNonNull = false;
                        _leftDropDownCalendar.Value = null;
                        rowView["date_left"] = DBNull.Value;
                    }
                }
            }

            // order is important. If left date is non-null, the status does not need to be tied to anything
            _statusDropDownList.ReadOnly = !_enterButton.Enabled ||
                                           !ServiceManager.CurrentAuthorization.Privileges.HasRole(
                                               Privileges.CSP_Data_Client_Main_Edit) ||
                                           leftDateNonNull ||
                                           (ServiceManager.IsDigita &&
                                            ServiceManager.DigitaServices.GetInstance<IDigitaClient>()
                                                .IntegrationEnabled);
        }

        /// <summary>
        /// After an add or delete, the project buttons are refreshed, passing the enter button's
        /// enabled state.
        /// </summary>
        private void AddProjectButton_Click(object sender, EventArgs e)
        {
            _projectGrid.Add();

            UpdateProjectButtons(_enterButton.Enabled);
        }

        private void EditProjectButton_Click(object sender, EventArgs e)
        {
            _projectGrid.Edit();
        }

        private void DeleteProjectButton_Click(object sender, EventArgs e)
        {
            _projectGrid.Delete();

            UpdateProjectButtons(_enterButton.Enabled);
        }

        /// <summary>
        /// A position of -1 means the client list has no current item, so the buttons are left as
        /// they are.
        /// </summary>
        private void ProjectGrid_AfterRowActivate(object sender, EventArgs e)
        {
            if (_clientListBindingManager.Position != -1)
            {
                UpdateProjectButtons(_enterButton.Enabled);
            }
        }

        /// <summary>
        /// Before project changes are saved, later occurrences in each recurring schedule series
        /// are removed from the facade's data, and then the parent project is updated. The removal
        /// runs only when the series table has the regeneration columns.
        /// </summary>
        private void ProjectGridSave(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var scheduleItemSeriesTable = _clientSetupFacade.Tables["Schedule_Item_Series"];

            if (ScheduleItemSeries.ContainsRegenerationColumns(scheduleItemSeriesTable))
            {
                // Schedule items are added in clientSetupFacade.GetClient. Deleting these can lead to orphan recurring dates.
                // This removes the registered recurring dates so that the screen does not try to update them.
                foreach (DataRow scheduleSeriesRow in scheduleItemSeriesTable.Rows)
                {
                    // A series row without a schedule item key is skipped. Otherwise its child
                    // schedule rows are checked against its current due date. For example, if the
                    // series item is due on date D, any child with a different key that is due
                    // after D is removed, while children due on or before D stay.
                    if (!scheduleSeriesRow.IsNull(ScheduleItemEntity.ScheduleItemKey))
                    {
                        var scheduleItemKey = scheduleSeriesRow.Field<int>(ScheduleItemEntity.ScheduleItemKey);
                        var dueDate = scheduleSeriesRow.Field<DateTime>(ScheduleItemEntity.CurrentDueDateExclusiveUtc);
                        var later =
                            scheduleSeriesRow.GetChildRows("FK_Schedule_Item__Schedule_Item_Series");

                        foreach (var scheduleRow in later)
                        {
                            if (scheduleRow.Field<int>(ScheduleItemEntity.ScheduleItemKey) != scheduleItemKey &&
                                scheduleRow.Field<DateTime>(ScheduleItemEntity.CurrentDueDateExclusiveUtc) > dueDate)
                            {
                                DataSetToolsInPractice.RemoveRow(scheduleRow);
                            }
                        }
                    }
                }
            }

            _clientSetupFacade.UpdateParentProject();
        }

        /// <summary>
        /// Choosing a new entity offers the project templates linked to that entity. An engagement
        /// and a project are then generated for each template the user picks. This requires the
        /// project add privilege, a project management license, an int value with a selected row,
        /// an editable drop-down, and a value different from _lastEntity.
        /// </summary>
        private void EntityDropDownList_Validated(object sender, EventArgs e)
        {
            var localDataService = ServiceManager.CurrentDataService;

            if (localDataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Add) &&
                localDataService.License.IsProjectManagementEnabled &&
                _entityDropDownList.Value is int &&
                _entityDropDownList.SelectedRow != null &&
                !_entityDropDownList.ReadOnly &&
                !_entityDropDownList.Value.Equals(_lastEntity))
            {
                // _lastEntity is recorded before the dialog opens. Validating the same entity
                // again, even after a cancel, will not reopen it.
                _lastEntity = _entityDropDownList.Value;
                // The links for this entity alone are read into a new data set, which is given the
                // link table's schema first and then filled with the entity key filter.
                var dcData = InvariantCulture.NewDataSet();
                ProjectTemplateEntityEntity.Instance.FillSchema(dcData);

                var adapter =
                    localDataService.CreateDataAdapter(dcData, "Project_Template_Entity");
                adapter.Fill(dcData, Fields.EntityKey == (int)_lastEntity);

                var projectsTemplatesEntities = dcData.Tables["Project_Template_Entity"];
                // If the entity has no linked templates, no dialog is shown.
                if (projectsTemplatesEntities != null && projectsTemplatesEntities.Rows.Count > 0)
                {
                    var ci = Formatter.CurrentUICulture;
                    var terms = GlossaryTerms.Instance;

                    var dlg = new DoubleSelectionSetupForm(dcData,
                                                           "Project_Template_Entity",
                                                           (int)_lastEntity,
                                                           ProjectTemplateEntity.Instance,
                                                           null,
                                                           ProjectTemplateEntity.ProjectTemplateKey,
                                                           ProjectTemplateEntity.ProjectTemplateId,
                                                           ProjectTemplateEntity.Description,
                                                           ProjectTemplateEntityEntity.EntityKey,
                                                           ProjectTemplateEntityEntity.ProjectTemplateKey,
                                                           CreateProjectTemplateContextMenuStrip(),
                                                           false)
                    {
                        Text = DesktopEntityExtensions.GetPluralCaption(ci, "Project_Template")
                    };

                    // Generation happens only when the user presses OK with at least one template
                    // selected.
                    var presult = dlg.ShowDialog(this);
                    if (presult == DialogResult.OK && dlg.SelectedItems.Length > 0)
                    {
                        var drv = CurrentClientDataRowView;
                        var clientKey = drv["client_KEY"];
                        var project = new Project(_clientSetupFacade, localDataService);
                        List<string> errorsEncountered = new List<string>();
                        foreach (var projectTemplateRow in dlg.SelectedItems)
                        {
                            // For each selected template, its engagement template is first
                            // generated into the facade's Engagement table for this client. The
                            // project is then generated from the template for the same client,
                            // through the same facade.
                            var engagementTemplateKeyField = projectTemplateRow[ProjectTemplateEntity.EngagementTemplateKey];

                            var engagementTable = _clientSetupFacade.Tables["Engagement"];
                            EngagementControl.Generate(engagementTable, engagementTable, clientKey, engagementTemplateKeyField);

                            var result = project.Generate(projectTemplateRow[ProjectTemplateEntity.ProjectTemplateKey],
                                                          clientKey,
                                                          null,
                                                          null,
                                                          false,
                                                          null,
                                                          null,
                                                          false,
                                                          _clientSetupFacade, true);
                            // Results typed None are dropped even when they carry a message; the
                            // others are collected and shown together after every selected
                            // template has been tried.
                            if (!string.IsNullOrEmpty(result.Item2) && result.Item1 != GenerationErrorType.None)
                            {
                                errorsEncountered.Add(
                                    SetupStrings.ClientSetupControl_IndividualProjectError.Format(
                                        projectTemplateRow.Row.Field<string>(ProjectTemplateEntity.ProjectTemplateId), result.Item2, terms.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular));
                            }
                        }

                        // All collected errors are shown in one message box. It starts with a
                        // header pluralized by the error count, and each translated error follows
                        // after a blank line.
                        if (errorsEncountered.Count > 0)
                        {
                            StringBuilder error = new StringBuilder();
                            error.AppendLine(Pluralizer.Pluralize(SetupStrings.ResourceManager, errorsEncountered.Count,
                                    "ClientSetupControl_FollowingErrorsOccurred", Formatter.CurrentUICulture)
                                .Format(terms.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular));
                            foreach (var errors in errorsEncountered)
                            {
                                error.AppendLine();
                                error.Append(terms.Translate(errors));
                            }
                            MessageBox.Show(this.FindForm(), error.ToString(), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the context menu for the template selection dialog. Add, edit and delete are each
        /// allowed only when the user holds the matching project privilege, and entries are created
        /// with a project template setup screen.
        /// </summary>
        private static OnTheFlyContextMenuStrip CreateProjectTemplateContextMenuStrip()
        {
            var rights = ServiceManager.CurrentAuthorization.Privileges;

            var cms = new OnTheFlyContextMenuStrip
            {
                CreateEntryScreenDelegate = delegate { return new ProjectTemplateSetupScreen(); },
                KeyMember = ProjectTemplateEntity.ProjectTemplateKey,
                OnTheFlyStrings = new ProjectTemplateOnTheFlyStrings(),
                AllowAdd = rights.HasRole(Privileges.CSP_Data_SchItem_Project_Add),
                AllowEdit = rights.HasRole(Privileges.CSP_Data_SchItem_Project_Edit),
                AllowDelete = rights.HasRole(Privileges.CSP_Data_SchItem_Project_Delete)
            };

            return cms;
        }

        /// <summary>
        /// Handles a status change made by the user. Setting status 2 inactivates the client's
        /// engagements, or restores the previous status if ShouldCancelInactivation returns true.
        /// Setting status 1 offers to reactivate engagements that have status 2. The handler acts
        /// only when the value is an int that differs from _lastStatus.
        /// </summary>
        private void StatusDropDownList_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            const int activeStatus = 1;
            const int inactiveStatus = 2;

            var rowView = CurrentClientDataRowView;
            if (rowView != null && !_statusDropDownList.ReadOnly &&
                _statusDropDownList.Value is int &&
                !_statusDropDownList.Value.Equals(_lastStatus))
            {
                var clientKey = rowView["client_KEY"];

                if (_statusDropDownList.Value.Equals(inactiveStatus))
                {
                    if (!ShouldCancelInactivation(rowView.Row))
                    {
                        //Ensure engagements are inactivated
                        Engagement.InactivateEngagements(ServiceManager.CurrentDataService, _clientSetupFacade,
                            clientKey);
                    }
                    else
                    {
                        object currentStatus;
                        // A new row falls back to the column's default status. An existing row
                        // falls back to the status it had when loaded, taken from the Original
                        // version.
                        currentStatus = rowView.Row.RowState == DataRowState.Added
                            ? ClientEntity.ClientStatusKeyColumnDescriptor.DefaultValue
                            : rowView.Row["client_status_KEY",
                                    DataRowVersion.Original];

                        _statusDropDownList.Value = currentStatus;
                    }
                }
                else if (_statusDropDownList.Value.Equals(activeStatus))
                {
                    //Activate engagements that were inactivated from their client status 
                    var filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                        EngagementEntity.EngagementStatusKey, inactiveStatus);
                    if (clientKey is int)
                    {
                        filter += string.Format(new DataSetExpressionFormatter(), " AND {0:@} = {1}",
                            EngagementEntity.ClientKey, clientKey);
                    }

                    var engagementTable = _clientSetupFacade.Tables["Engagement"];
                    // Only current rows are searched, so deleted engagement rows are not offered
                    // for reactivation.
                    var foundEngagements = engagementTable.Select(filter, string.Empty, DataViewRowState.CurrentRows);
                    if (foundEngagements.Length > 0)
                    {
                        var terms = GlossaryTerms.Instance;

                        var theMessage = SetupStrings.ClientSetupControl_ActivateClientConfirmation.Format(
                            _idEnhancedUltraTextEditor.Text,
                            terms.GetGlossaryTerm(CustomTerm.Client).Singular.ToLower(Formatter.CurrentCulture),
                            terms.GetGlossaryTerm(CustomTerm.Engagement).Plural.ToLower(Formatter.CurrentCulture));

                        // Yes is the default button. A No answer leaves the engagements inactive,
                        // but the client keeps its new status.
                        var activateEngagements = MessageBox.Show(this.FindForm(),
                                                                     theMessage,
                                                                     BrandManager.GetProductName(Formatter
                                                                             .CurrentUICulture),
                                                                     MessageBoxButtons.YesNo,
                                                                     MessageBoxIcon.Question,
                                                                     MessageBoxDefaultButton.Button1);

                        if (activateEngagements == DialogResult.Yes)
                        {
                            foreach (var engagementRow in foundEngagements)
                            {
                                engagementRow[EngagementEntity.EngagementStatusKey] = activeStatus;
                                // EndEdit is called on each row after its status is set to 1.
                                engagementRow.EndEdit();
                            }
                        }
                    }
                }
                // _lastStatus is set after every branch; in the cancelled case it takes the
                // restored value written to the drop-down above.
                _lastStatus = _statusDropDownList.Value;
            }
        }

        /// <summary>
        /// Both validators treat a true result as cancelling the inactivation. The decision comes
        /// from HistoricalDataExtension, given the form, the client row and its key column. The
        /// confirmation text is passed as a lambda built from the client ID text and the client
        /// glossary term.
        /// </summary>
        private bool ShouldCancelInactivation(DataRow clientRow)
        {
            var terms = GlossaryTerms.Instance;

            return HistoricalDataExtension.ShouldCancelInactivation(this.FindForm(), clientRow,
                "client_KEY", () => SetupStrings.ClientSetupControl_InactivateClientConfirmation2
                    .Format(_idEnhancedUltraTextEditor.Text, terms.GetGlossaryTerm(CustomTerm.Client).Singular));
        }

        /// <summary>
        /// The multi-client form is shown modally, and data is refreshed once it closes so that
        /// changes made there appear on this screen.
        /// </summary>
        private void EditMultipleClientsLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var screenToOpen = new EditMultipleClientsForm();
            screenToOpen.ShowDialog(this);
            RefreshData();
            screenToOpen.Dispose();
        }

        #region helpers

        /// <summary>
        /// Pending edits are ended before the reload. Dirty tracking is suspended during the
        /// refresh and turned back on after it.
        /// </summary>
        private void ContactSetupControl_ReloadData(object sender, EventArgs e)
        {
            EndCurrentEdit();
            _clientSetupFacade.IsDirtySuspended = true;
            RefreshData();
            _clientSetupFacade.IsDirtySuspended = false;
        }

        /// <summary>
        /// A new referral type clears all four referred-by editors, so no value from the previous
        /// type is kept. ReferralTypeChanged then adjusts the editors for the new type, given the
        /// enter button's state.
        /// </summary>
        private void ReferralTypeDropDownList_ValueChanged(object sender, EventArgs e)
        {
            _referredByClientSearchTextBox.Key = DBNull.Value;
            _referredByContactSearchTextBox.Key = DBNull.Value;
            _referredByReferralSourceDropDownList.Value = DBNull.Value;
            _referredByStaffSearchTextBox.Key = DBNull.Value;
            ReferralTypeChanged(_enterButton.Enabled);
        }

        private void SecurePayLinkLabelClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A client still being added gets an information prompt instead of the browser.
            if (AddingItem)
            {
                MessageBox.Show(this.FindForm(),
                    SetupStrings.ClientSetupControl_MustSaveClientBeforeManagingCreditCardsPrompt.Format(GlossaryTerms
                        .Instance.GetGlossaryTerm(CustomTerm.Client)
                        .Singular),
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var row = CurrentClientDataRowView;

            // The row's client_guid, client_id and description are cast directly and passed to the
            // browser along with the firm ID.
            if (row != null)
            {
                string result;

                // Card management wins when both card and ACH processing are enabled. The ACH bank
                // account browser opens only when card processing is off.
                if (FirmSettings.Instance.EnableCreditCardProcessing)
                    result = SecurePayBrowser.Instance.OpenManageCreditCardBrowserProcess(
                        PracticeLicenseService.LicenseServiceInstance.FirmId, (Guid)row["client_guid"],
                        (string)row["client_id"], (string)row["description"]);
                else
                    result = SecurePayBrowser.Instance.OpenManageAchBankAccountBrowserProcess(
                        PracticeLicenseService.LicenseServiceInstance.FirmId, (Guid)row["client_guid"],
                        (string)row["client_id"], (string)row["description"]);

                // Only a non-empty result is shown to the user; an empty or null result displays
                // nothing.
                if (!string.IsNullOrEmpty(result))
                    MessageBox.Show(this.FindForm(),
                        result,
                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.OK);
            }
        }

        #endregion
    }
}
