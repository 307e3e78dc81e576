using System;
using System.ComponentModel;
using System.Data;
using System.Resources;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Portlets;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTree;

using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using FirmSettings = TelveTro.PracticeSchema.Settings.FirmSettings;
using ClientModule = TelveTro.PracticeSchema.TableModules.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Integration.Portal;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ClientSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        #region Methods
        protected override bool OnSave()
        {
            // Captures the selected engagement template before the reload so the same row can be
            // reactivated in the engagement grid once binding resumes.
            object oldValue = _engagementSetupControl.GetCurrentValueFromList(EngagementEntity.EngagementTemplateEngagementTemplateId);

            // Binding stays suspended on the success path until after the reload and
            // repositioning; on failure it is resumed before errors are pushed to the engagement
            // grid.
            _engagementSetupControl.SuspendBinding();
            Boolean wasDirtySuspended = _clientSetupFacade.IsDirtySuspended;
            _clientSetupFacade.IsDirtySuspended = true;
            _clientSetupContactSetupControl.SuspendPaint();

            try
            {
                DataRowView currentClient = CurrentClientDataRowView;

                if (currentClient == null)
                {
                    return false;
                }

                IDataService dataService = ServiceManager.CurrentDataService;
                Expression restrictionExpression = null;

                if (dataService.License.IsPracticePortal && FirmSettings.Instance.OnlineBillPayEnabled) //PracticePortal
                {
                    // The restriction is built before Save because it reads the row and the
                    // changed contacts while they still hold their pending edits; afterwards the
                    // facade is reloaded and those changes are gone.
                    restrictionExpression = ContactSetupFacade.GetClientUpdateRestrictionFromClient(currentClient.Row) |
                        ContactSetupFacade.GetClientMappingRestrictionFromClient(currentClient.Row) |
                        ContactSetupFacade.GetClientRestrictionFromChangedContacts(_clientSetupFacade.Tables[ContactEntity._TableName]);
                }

                if (_clientSetupFacade.Save())
                {
                    SetDirty(false);

                    // Portal mapping is only updated after a successful save, and gets a null
                    // restriction when the firm is not on the practice portal or online bill pay
                    // is off.
                    OnlineBillPayOperation.UpdateClientAndPortalMappingAsync(dataService, restrictionExpression, false);

                    int currentClientId = (int)currentClient[ClientEntity.ClientKey];

                    _searchResultsModel.CurrentSelectionKey = currentClientId;

                    // do not reload the view specific information until the current data row/view has been changed. This helps to ensure
                    // that the data dictionary being used is the same one for both the data and view specific information.
                    RemoveRegenerationSchema();

                    _clientSetupFacade.Load(currentClientId, false);
                    // Load resets facade state, so dirty tracking is suspended again until the
                    // view has been repositioned and rebound; it is lifted only after the project
                    // generation error check.
                    _clientSetupFacade.IsDirtySuspended = true;

                    ClientPositionChanged();

                    // ClientPositionChanged calls RefreshData(). RefreshData() calls OnRefreshFromActiveData() which will call
                    // UpdatedAllow() if and only if the RowPositionChanged event of the singleDataMember was fired.
                    //
                    // Call UpdateAllow() to ensure that current edits to rows are allowed. Currently it is possible to save
                    // edits that should not be allowed when the IsReference property of a Table has changed.
                    UpdateAllow(ServiceManager.CurrentAuthorization);

                    _engagementSetupControl.ResumeBinding();
                    _engagementSetupControl.ActivateRow(EngagementEntity.EngagementTemplateEngagementTemplateId, oldValue);

                    // Set the PrincipalClientDropDown's filter in case a principal client was just added or modified
                    SetPrincipalClientDropDownFilter(currentClientId);

                    // display error if there was one
                    ManageProjectsGrid.CheckProjectGenerationErrors(this.FindForm(), _clientSetupFacade);

                    _clientSetupFacade.IsDirtySuspended = false;

                    ClearHistoryTab();
                    LoadHistoryTab(currentClientId);
                    return true;
                }

                // On failure the data is not reloaded, so the row errors left by Save can be shown
                // on each control and the tab holding the first problem is selected.
                _clientSetupContactSetupControl.SetErrors();
                _engagementSetupControl.ResumeBinding();
                _engagementSetupControl.SetErrors();

                _linksControl.RefreshData();
                SetTabPageToTabWithErrors();
            }
            finally
            {
                // Restores the suspension flag captured before the try, so an early return (no
                // current client) or a thrown exception leaves it as the caller had it.
                _clientSetupFacade.IsDirtySuspended = wasDirtySuspended;
                _clientSetupContactSetupControl.ResumePaint();
            }

            return false;
        }

        protected override bool OnUndo()
        {
            UpdateClientNoteControlData();
            // Captured before Undo, which clears the dirty state; the reload and refresh below
            // happen only when there were edits to discard.
            bool wasDirty = IsDirty;

            _clientSetupFacade.Undo();

            if (wasDirty)
            {
                DataRowView currentClient = CurrentClientDataRowView;

                if (currentClient != null)
                {
                    int currentClientId = (int)currentClient[ClientEntity.ClientKey];
                    // Reloads the client from the store so rows removed or added by the undone
                    // edits are rebuilt, not just reverted in memory.
                    _clientSetupFacade.Load(currentClientId, false);
                }

                // do not reload the view specific information until the current data row/view has been changed. This helps to ensure
                // that the data dictionary being used is the same one for both the data and view specific information.
                RemoveRegenerationSchema();

                SetDirty(false);

                // do in a delegate to ensure it runs after the call to OnRefreshFromActiveData when the current client row is changed.
                BeginInvoke(new InitializeBillToClientCheckEditorDelegate(InitializeBillToClientCheckEditor));
                _clientSetupContactSetupControl.RefreshData();

                _linksControl.RefreshData();

                _customValueGrid.RefreshData();
            }

            return base.OnUndo();
        }

        protected override bool OnValidateCurrentRow()
        {
            // client no longer available or is being reloaded elsewhere
            if (CurrentClientDataRowView == null)
            {
                // Shows the prompt, then refreshes the list so the stale selection is replaced
                // before the caller continues.
                MessageBox.Show(this.FindForm(), StringFormatter.Format(SetupStrings.ClientSetupControl_ClientNoLongerAvailablePrompt, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular }), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
                RefreshData();
                return false;
            }

            return true;
        }

        protected override bool OnDelete()
        {
            DataRowView currentClient = CurrentClientDataRowView;

            // With no current client there is nothing to delete, and this counts as success so the
            // caller does not show a failure prompt.
            if (currentClient == null)
            {
                return true;
            }

            int clientKey = (int)currentClient[ClientEntity.ClientKey];
            // The next row must be found while the deleted client is still in the list; after
            // Delete its position is lost.
            UltraGridRow nextRow = DetermineNextRowAfterDelete(clientKey);

            IDataService dataService = ServiceManager.CurrentDataService;
            Expression restrictionExpression = null;

            if (dataService.License.IsPracticePortal && FirmSettings.Instance.OnlineBillPayEnabled) //PracticePortal
            {
                // Built before Delete because the contact and mapping rows it reads are removed by
                // a successful delete.
                restrictionExpression = ContactSetupFacade.GetClientRestrictionFromContact(_clientSetupFacade.Tables[ContactEntity._TableName], currentClient.Row.Field<int>(ContactEntity.ContactKey))|
                    ContactSetupFacade.GetClientMappingRestrictionFromClient(currentClient.Row);
            }

            if (_clientSetupFacade.Delete(clientKey, null))
            {
                OnlineBillPayOperation.UpdateClientAndPortalMappingAsync(dataService, restrictionExpression, false);

                object currentClientKey = null;

                // When the deleted client was the last row, no row follows, the selection key is
                // set to null and nothing is loaded.
                if (nextRow != null)
                {
                    currentClientKey = nextRow.Cells[ClientEntity.ClientKey].Value;
                    _clientSetupFacade.Load((int)currentClientKey, false);
                }

                _searchResultsModel.CurrentSelectionKey = currentClientKey;

                PositionContactData();

                // Passes a null key when no client remains current, so the links control is
                // cleared rather than bound to the deleted client.
                _linksControl.SetDataSource(_clientSetupFacade, CurrentClientDataRowView == null ? new int?() : CurrentClientDataRowView.Row.Field<int?>(ClientEntity.ClientKey));

                return true;
            }

            // roll back the removal of the contact/client link
            _clientSetupFacade.RejectChanges();
            PositionContactData();

            return false;
        }

        private string GetItemIdentifier()
        {
            DataRowView dataRowView = CurrentClientDataRowView;

            if (dataRowView != null)
            {
                return dataRowView.Row.Field<string>(ClientEntity.ClientId);
            }

            return string.Empty;
        }

        protected override string OnGetDeleteFailurePrompt()
        {
            // A specific error recorded in the facade takes priority over the generic prompt built
            // from the client id.
            string errorInfo = TelveTro.Common.DataSetTools.GetFirstError(_clientSetupFacade);

            // definite error needs to be displayed
            if (!string.IsNullOrEmpty(errorInfo))
            {
                return GlossaryTerms.Instance.Translate(errorInfo);
            }
            // must get identifier before deleting data.
            string identifier = GetItemIdentifier();

            // generic error prompt, but there was data to get an identifier
            if (!string.IsNullOrEmpty(identifier))
            {
                return StringFormatter.Format(SetupStrings.ClientSetupControl_DeleteFailedPrompt, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, identifier });
            }

            return base.OnGetDeleteFailurePrompt();
        }

        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            string errorInfo = _clientSetupFacade.GetRowError();

            // When no row-level error exists, the tabs are searched first; a tab holding errors is
            // selected and an empty string is returned so no extra prompt is shown.
            if (errorInfo.Length <= 0)
            {
                foreach (TabPage tabPage in _clientTabControl.TabPages)
                {
                    if (this.CheckTabPageForErrors(tabPage))
                        return errorInfo;
                }

                // "Staff" tab not included
                //   - checking in above foreach TabPages will not catch this b/c Rows are not placed in the
                //     Row's Collection until saved
                //   - this code makes the rows placed in the Row's Collection
                if (_clientSetupFacade.Tables[ClientStaffGroupingEntity._TableName].HasErrors)
                {
                    foreach (DataRow row in _clientSetupFacade.Tables[ClientStaffGroupingEntity._TableName].Rows)
                    {
                        if (row.HasErrors)
                        {
                            string rowError = row.RowError;
                            // Set an error message if an error for a specific column exists
                            if (string.IsNullOrEmpty(rowError))
                            {
                                // Uses the first column in error when the row has no row-level
                                // message; the row reports errors, so at least one column is in
                                // error.
                                rowError = row.GetColumnError(row.GetColumnsInError()[0]);
                            }

                            // Moves the message onto the lower date column so the staff grouping
                            // history form shows it in that column.
                            row.SetColumnError(ClientStaffGroupingEntity.LowerDateInclusive, rowError);
                        }
                    }

                    DisplayStaffGroupingHistoryForm();

                    // The history form presents the error itself, so an empty prompt is returned.
                    return string.Empty;
                }

                errorInfo = _clientSetupFacade.GetColumnError();
                if (errorInfo.Length <= 0)
                {
                    // Falls back to the base prompt only when neither a row error nor a column
                    // error was found.
                    errorInfo = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }
            else
            {
                // Runs only when a row error exists, resetting the client management columns
                // before that error text is returned.
                ClientModule.ResetClientManagementColumns(_clientSetupFacade.ClientTable);
            }

            return errorInfo;
        }

        protected override void OnDoneButtonVisibleChanged(EventArgs e)
        {
            base.OnDoneButtonVisibleChanged(e);
            // The edit-multiple-clients link is shown exactly when the done button is hidden, so
            // only one of the two is visible.
            _editMultipleClientsLinkLabel.Visible = (!(_doneButton.Visible));
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Binding is skipped in the designer, where no data services are available, and is
            // repeated each time the control becomes visible.
            if (this.DesignMode == false)
            {
                if (this.Visible == true)
                {
                    this.BindEngagement();
                }
            }
        }
        #endregion
    }
}
