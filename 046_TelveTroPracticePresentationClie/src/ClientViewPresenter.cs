/*
 * Drives a client grid and its nested interaction grid. At construction it binds empty data to
 * both. It reloads clients when the client filter changes or a refresh is requested, and reloads
 * the current client's interactions when the selected client or the interaction filter changes.
 * Each reload reads the view's limit, sort and visible custom-field columns on the calling thread,
 * cancels earlier work in its own BackgroundTaskQueue and enqueues the query; the completion
 * callback rebinds, retranslates and clears the loading flag. Client and contact deletions run
 * under a modal busy indicator with a ManualResetEvent as the cancel signal, and any collected
 * errors are passed to ErrorData.HandleError once the indicator closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Glossary;
using TelveTro.Common.Properties;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Presentation.ClientManagement.Views;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Common.DataService;
using ErrorData = TelveTro.Practice.Controls.ErrorData;
using ErrorDataColumn = TelveTro.Practice.Controls.ErrorDataColumn;

namespace TelveTro.Practice.Presentation.ClientManagement
{
    /// <summary>
    /// Owns the two task queues and releases them through Dispose, so the owner should dispose it
    /// with the view.
    /// </summary>
    internal class ClientViewPresenter : IDisposable
    {
        private readonly ClientView _clientView;
        private readonly ClientTask _clientTask;
        private readonly InteractionView _interactionView;
        private readonly InteractionTask _interactionTask;

        /// <summary>
        /// Clients and interactions use separate queues, so a client reload cancels only pending
        /// client work and an interaction reload cancels only pending interaction work.
        /// </summary>
        private readonly BackgroundTaskQueue _clientTaskQueue = new BackgroundTaskQueue();
        private readonly BackgroundTaskQueue _interactionTaskQueue = new BackgroundTaskQueue();

        /// <summary>
        /// Throws ArgumentNullException when either argument is null. It binds empty data sources
        /// before wiring events so both grids have their column shape before the first query
        /// finishes.
        /// </summary>
        internal ClientViewPresenter(ClientView view, ClientTask task)
        {
            if (view == null)
                throw new ArgumentNullException(nameof(view));

            if (task == null)
                throw new ArgumentNullException(nameof(task));

            this._clientView = view;
            this._clientTask = task;

            var emptyDataSet = this._clientTask.EmptyClientDataSource;

            this._clientView.SetClientBinding(emptyDataSet.Item1, "Client", emptyDataSet.Item2,
                                              emptyDataSet.Item3);

            this._clientView.CurrentClientChanged += this._clientView_CurrentClientChanged;
            // The client filter change and the explicit refresh request share one handler, so both
            // reload clients with the filter carried by the event args.
            this._clientView.ClientFilterChanged += this.clientView_RefreshRequested;
            this._clientView.RefreshRequested += this.clientView_RefreshRequested;
            this._clientView.GalsaVelleting += this._clientView_GalsaVelleting;
            this._clientView.ContactDeleting += this._clientView_ContactDeleting;
            this._clientView.ClientRowExpanded += this._clientView_ClientRowExpanded;

            // The interaction task is built on the same data service as the client task, so both
            // grids query through one service.
            this._interactionTask = new InteractionTask(this._clientTask.DataService);

            this._interactionView = this._clientView.InteractionView;
            this._interactionView.InteractionFilterChanged += this._interactionView_InteractionFilterChanged;

            // The key is derived from the client view's name; for a view named "ClientView" it
            // becomes "ClientView.ClientInteractions".
            this._interactionView.GridSettingsKey = this._clientView.Name + ".ClientInteractions";
            var emptyData = this._interactionTask.EmptyDataSource;

            this._interactionView.SetInteractionBinding(emptyData.Item1, "Interaction",
                                                        emptyData.Item2);
        }

        /// <summary>
        /// Contacts are fetched lazily when a client row is expanded and are written into the
        /// DataSet carried by the event args for that client key.
        /// </summary>
        private void _clientView_ClientRowExpanded(object sender, ClientRowExpandedEventArgs e)
        {
            this._clientTask.PopulateContactsForClient(e.DataSet, e.ContactCustomFieldValueInfo, e.ClientKey);
        }

        private void _clientView_GalsaVelleting(object sender, EnumerableEventArgs<int> e)
        {
            DeleteClientsWithProgress(e.Items);
        }

        private void _clientView_ContactDeleting(object sender, EnumerableEventArgs<int> e)
        {
            DeleteContactsWithProgress(e.Items);
        }

        /// <summary>
        /// The keys are copied to a list on the UI thread before the background work starts, so the
        /// worker never enumerates the caller's sequence. The parent form serves both as the owner
        /// of the busy indicator and as the ISynchronizeInvoke target for the deletes. The cancel
        /// callback only sets the event, which DeleteClients polls once per client. The error is
        /// captured through the closure and handled only after the indicator has returned and the
        /// event has been disposed.
        /// </summary>
        private void DeleteClientsWithProgress(IEnumerable<int> clientKeys)
        {
            ErrorData error = null;
            var keys = clientKeys.ToList();
            var parentForm = this._clientView.FindForm();

            using (var cancelRequested = new ManualResetEvent(false))
            {
                ThreadTools.CallWithModalBusyIndicator((ReportProgress reportProgress) =>
                        {
                            error = DeleteClients(parentForm, reportProgress, cancelRequested, keys);
                        },
                                                       () => cancelRequested.Set(),
                                                       parentForm,
                                                       null);
            }

            ErrorData.HandleError(parentForm, error);
        }

        /// <summary>
        /// Mirrors DeleteClientsWithProgress but delegates each deletion to
        /// ContactViewPresenter.DeleteContacts with the same form, progress callback and cancel
        /// event.
        /// </summary>
        private void DeleteContactsWithProgress(IEnumerable<int> contactKeys)
        {
            ErrorData error = null;
            var keys = contactKeys.ToList();
            var parentForm = this._clientView.FindForm();

            using (var cancelRequested = new ManualResetEvent(false))
            {
                ThreadTools
                   .CallWithModalBusyIndicator(
                                               (ReportProgress reportProgress) =>
                                               error = ContactViewPresenter.DeleteContacts(parentForm, reportProgress,
                                                                                           cancelRequested, keys),
                                               () => cancelRequested.Set(), parentForm, null);
            }

            ErrorData.HandleError(parentForm, error);
        }

        /// <summary>
        /// Reloads interactions only when the sender is a ClientView. It passes true so the reload
        /// also runs when no client is selected any more.
        /// </summary>
        private void _clientView_CurrentClientChanged(object sender, EventArgs e)
        {
            if (sender is ClientView clientView)
            {
                this.BeginGetInteractions(true);

                clientView.PerformTranslation(false);
            }
        }

        /// <summary>
        /// Passes false, so a filter change is ignored while no client is selected.
        /// </summary>
        private void _interactionView_InteractionFilterChanged(object sender, ApplyFilterEventArgs e)
        {
            this.BeginGetInteractions(false);
        }

        /// <summary>
        /// Reuses the view's current filter, so an external refresh matches what the user last
        /// applied.
        /// </summary>
        public void RefreshView()
        {
            this.BeginGetClients(this._clientView.CurrentFilter);
        }

        private void clientView_RefreshRequested(object sender, ApplyFilterEventArgs e)
        {
            this.BeginGetClients(e);
        }

        /// <summary>
        /// All view state is read here, on the calling thread, before the query is enqueued; the
        /// queued function sees only these captured copies. The custom-field keys come from the
        /// client and contact visible columns together, because one query feeds both.
        /// </summary>
        private void BeginGetClients(ApplyFilterEventArgs args)
        {
            this._clientTaskQueue.CancelAllTasksAsync();

            this._clientView.ClientsLoading = true;
            var limit = this._clientView.ResultLimit;
            var sort = this._clientView.SortedElements.ToArray();
            var visibleCustomFieldKeys =
                    CustomFieldValueQueryReference.VisibleCustomFieldKeys(this._clientView.VisibleClientColumnNames
                                                                             .Concat(this._clientView.VisibleContactColumnNames));

            this._clientTaskQueue.EnqueueSkippableFunction(() => this._clientTask.GetClients(args, limit, sort, visibleCustomFieldKeys),
                                                           result =>
                                                           {
                                                               // The callback rebinds clients, retranslates both
                                                               // the client and interaction views, and only then
                                                               // clears the loading flag set above.
                                                               this._clientView.SetClientBinding(result.Item1,
                                                                   "Client",
                                                                   result.Item2, result.Item3, false);
                                                               this._clientView.PerformTranslation();
                                                               this._clientView.InteractionView.PerformTranslation();
                                                               this._clientView.ClientsLoading = false;
                                                           });
        }

        public void RefreshInteractions(bool clientKeyChanged)
        {
            this.BeginGetInteractions(clientKeyChanged);
        }

        /// <summary>
        /// With no current client and clientKeyChanged false, it returns and leaves the current
        /// binding as it is. With clientKeyChanged true and no client selected, the query still
        /// runs with clientKey -1.
        /// </summary>
        private void BeginGetInteractions(bool clientKeyChanged)
        {
            if (!clientKeyChanged && !this._clientView.CurrentClientKey.HasValue)
                return;

            var clientKey = this._clientView.CurrentClientKey ?? -1;

            this._interactionTaskQueue.CancelAllTasksAsync();

            this._clientView.InteractionsLoading = true;
            var limit = this._interactionView.ResultLimit;
            var sort = this._interactionView.SortedElements.ToArray();
            var recentOnly = this._interactionView.RecentOnlyChecked;
            var visibleCustomFieldKeys = CustomFieldValueQueryReference.VisibleCustomFieldKeys(this._interactionView.VisibleColumnNames);

            this._interactionTaskQueue.EnqueueSkippableFunction(
                                                     () =>
                                                     this._interactionTask
                                                        .GetClientInteractions(clientKey, recentOnly, limit, sort,
                                                                               visibleCustomFieldKeys),
                                                     result =>
                                                     {
                                                         // The result is bound through the client view rather
                                                         // than the interaction view. Both views are
                                                         // retranslated before the loading flag is cleared.
                                                         this._clientView.SetClientInteractionBinding(result.Item1,
                                                             "Interaction",
                                                             result.Item2);
                                                         this._clientView.PerformTranslation();
                                                         this._clientView.InteractionView.PerformTranslation();
                                                         this._clientView.InteractionsLoading = false;
                                                     });
        }

        /// <summary>
        /// Deletes each client in turn with one ClientSetupFacade and gathers the failures into an
        /// ErrorData whose columns are the client ID, the description and the message. It returns
        /// null when no row was added, and the ErrorData otherwise. A cancellation also adds a row,
        /// so a canceled run never returns null.
        /// </summary>
        private static ErrorData DeleteClients(ISynchronizeInvoke target,
                                               ReportProgress reportProgress, ManualResetEvent cancelRequested,
                                               List<int> clientKeys)
        {
            var glossary = GlossaryTerms.Instance;

            var clientTerm = glossary.GetGlossaryTerm(CustomTerm.client);
            var error = new ErrorData(clientTerm.Plural,
                                      new ErrorDataColumn($"{clientTerm.Singular} ID"),
                                      new ErrorDataColumn(clientTerm.Singular),
                                      new ErrorDataColumn("Exception"));

            var canceled = false;

            // One facade is reused for every key. It is loaded per client and cleared after each
            // delete attempt, so one client's data does not remain for the next.
            var clientSetupFacade = new ClientSetupFacade();
            clientSetupFacade.Initialize();

            var clientTable = clientSetupFacade.Tables["Client"];

            // ExpectedCount is the full key count, while ProcessedCount counts only clients whose
            // row was found. For 5 keys with a cancel seen at the third, ProcessedCount ends at 3.
            error.ExpectedCount = clientKeys.Count;

            foreach (var clientKey in clientKeys)
            {
                clientSetupFacade.Load(clientKey, false);

                var clientRow = clientTable.Rows.Find(clientKey);

                // A key whose row is not found after loading is skipped with no error row and no
                // count.
                if (clientRow == null)
                    continue;

                var clientId = clientRow.Field<string>("client_id");
                var description = clientRow.Field<string>("description");

                // FirstId is set from the first client found and LastId is overwritten each time,
                // so together they span the processed range.
                if (string.IsNullOrEmpty(error.FirstId))
                    error.FirstId = clientId;

                error.LastId = clientId;
                error.ProcessedCount++;

                string errorMessage = null;

                // WaitOne with a zero timeout polls the cancel event without blocking. On cancel
                // the current client gets the canceled message, is not deleted, and the loop stops
                // after recording it.
                if (cancelRequested.WaitOne(0, false))
                {
                    errorMessage = ClientManagementStrings.ClientViewPresenter_UserCanceledGeneration;
                    canceled = true;
                }
                else
                {
                    error.ReportProgress(reportProgress);

                    var dataService = ServiceManager.CurrentDataService;
                    // The portal restriction is computed before the delete, while the client row
                    // and its contact row are still loaded, and it stays null when the portal
                    // condition is false.
                    Expression oldClientRestriction = null;

                    //Update Portal User Clients - not relevant if user doens't have Practice Portal and Online Bill Pay
                    if (dataService.License.IsPracticePortal && FirmSettings.Instance.OnlineBillPayEnabled)
                    {
                        var contactKey = clientRow.Field<int>("contact_KEY");
                        var contactRestriction = ContactSetupFacade.GetClientRestrictionFromContact(clientSetupFacade.Tables["Contact"], contactKey);
                        var mappingRestriction = ContactSetupFacade.GetClientMappingRestrictionFromClient(clientRow);
                        //Find any restrictions that this client may have had on portal users pre-delete
                        oldClientRestriction = contactRestriction | mappingRestriction;
                    }

                    //Delete client
                    if (!clientSetupFacade.Delete(clientKey, target))
                    {
                        // On a failed delete the message is the facade's first error; the portal
                        // mapping update runs only after a successful delete.
                        errorMessage = DataSetTools.GetFirstError(clientSetupFacade);
                    }
                    else
                    {
                        //Update Portal User Clients
                        OnlineBillPayOperation.UpdateClientAndPortalMappingAsync(dataService,oldClientRestriction, false);
                    }
                    clientSetupFacade.ClearData();
                }

                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // Messages are translated through the glossary, so custom client terms appear
                    // in the error list; progress is reported again so the indicator shows the new
                    // error.
                    error.AddError(clientId, description, glossary.Translate(errorMessage));
                    error.ReportProgress(reportProgress);
                }

                if (canceled)
                    break;
            }
            if (error.ErrorTable.Rows.Count > 0)
                return error;

            return null;
        }


        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Asynchronously cancels any pending tasks from the presenter.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> indicates the method was called as part of a call to Dispose.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path does any work.
            if (disposing)
            {
                this._clientTaskQueue.CancelAllTasksAsync();
                this._interactionTaskQueue.CancelAllTasksAsync();
            }
        }
    }
}
