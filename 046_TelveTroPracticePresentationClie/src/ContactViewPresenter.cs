/*
 * Presents a contact list with a linked interaction list for the selected contact, and deletes
 * contacts in bulk. Each refresh cancels the queued work for its list, reads the view's settings
 * on the UI thread, and queues a background query whose result is bound back to the grid. Changing
 * the selected contact reloads the interactions; changing the interaction filter reloads them only
 * while a contact is selected. Deletion runs under a modal busy indicator that can be cancelled,
 * collects failures per contact, and shows them afterwards. Disposing cancels both queues.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.ClientManagement.Views;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.ClientManagement
{
    /// <summary>
    /// Owns the event subscriptions on the contact view and its embedded interaction view, but
    /// neither view is disposed here.
    /// </summary>
    internal class ContactViewPresenter : IDisposable
    {
        readonly ContactView _contactView;
        readonly ContactTask _contactTask;
        readonly InteractionView _interactionView;
        readonly InteractionTask _interactionTask;

        /// <summary>
        /// There is one queue per grid, so cancelling the contact query never drops a pending
        /// interaction query, and the reverse.
        /// </summary>
        readonly BackgroundTaskQueue _contactTaskQueue = new BackgroundTaskQueue();
        readonly BackgroundTaskQueue _interactionTaskQueue = new BackgroundTaskQueue();

        public ContactViewPresenter(ContactView view, ContactTask task)
        {
            if (view == null) { throw new ArgumentNullException("view"); }
            if (task == null) { throw new ArgumentNullException("task"); }

            _contactView = view;
            _contactTask = task;

            // Make sure the grid gets created initially
            var emptyDataSet = _contactTask.GetEmptyContactsDataSet;
            _contactView.SetContactBinding(emptyDataSet.Item1, "Contact", emptyDataSet.Item2, true);

            _contactView.CurrentContactChanged += _contactView_CurrentContactChanged;
            _contactView.RefreshRequested += contactView_RefreshRequested;
            _contactView.ContactDeleting += _contactView_ContactDeleting;

            // Interactions are read through the same data service as contacts.
            _interactionTask = new InteractionTask(_contactTask.DataService);
            _interactionView = _contactView.InteractionView;
            _interactionView.InteractionFilterChanged += _interactionView_InteractionFilterChanged;
            // Built from the contact view's name, so each contact view keeps its own saved layout
            // for the interaction grid.
            _interactionView.GridSettingsKey = _contactView.Name + @".ClientInteractions";
            var emptyInteractionDataSet = _interactionTask.EmptyDataSource;

            _interactionView.SetInteractionBinding(emptyInteractionDataSet.Item1,
                "Interaction", emptyInteractionDataSet.Item2, true);
        }

        void _contactView_ContactDeleting(object sender, EnumerableEventArgs<int> e)
        {
            // The deletion runs synchronously from the event handler; a refresh is not started
            // here.
            DeleteContactsWithProgress(e.Items);
        }

        void _contactView_CurrentContactChanged(object sender, EventArgs e)
        {
            RefreshInteractions(true);
        }

        void _interactionView_InteractionFilterChanged(object sender, ApplyFilterEventArgs e)
        {
            // Passing false makes the reload a no-op when no contact is selected.
            RefreshInteractions(false);
        }

        void DeleteContactsWithProgress(IEnumerable<int> contactKeys)
        {
            ErrorData errors = null;
            // The keys are copied into a list once, so the worker loops over a fixed list and its
            // count can be used as the expected total.
            var contactKeysList = contactKeys.ToList();
            var parentForm = _contactView.FindForm();
            // The cancel callback of the busy indicator sets this event, and the worker polls it
            // between contacts.
            using (var cancelRequested = new ManualResetEvent(false))
            {
                ThreadTools.CallWithModalBusyIndicator(reportProgress =>
                {
                    errors = DeleteContacts(parentForm, reportProgress, cancelRequested, contactKeysList);
                }, () => cancelRequested.Set(), parentForm, null);
            }

            // Receives null when every deletion succeeded.
            ErrorData.HandleError(parentForm, errors);
        }

        /// <summary>
        /// Deletes the contacts one at a time through a standalone setup facade and returns the
        /// errors, or null if there were none. Keys whose row is not found after loading are
        /// skipped without being counted. Once cancellation is seen, the current contact is not
        /// deleted: it gets an error row with the cancel message, and the loop stops. Example: for
        /// keys [5, 7, 9] with cancel pressed during the deletion of 5, contact 5 is deleted and 7
        /// is logged as cancelled; ProcessedCount becomes 2 and the result is returned because it
        /// has one error row.
        /// </summary>
        internal static ErrorData DeleteContacts(ISynchronizeInvoke target, ReportProgress reportProgress, 
            ManualResetEvent cancelRequested, List<int> contactKeys)
        {
            var allTerms = GlossaryTerms.Instance;
            var errorData = new ErrorData(allTerms.GetGlossaryTerm(CustomTerm.Client, null).Plural, new ErrorDataColumn(ClientManagementStrings.ContactViewPresenter_FileAs),
                new ErrorDataColumn(ClientManagementStrings.ContactViewPresenter_Name),
                new ErrorDataColumn(ClientManagementStrings.ContactViewPresenter_Exception));
            var cancelled = false;

            var setup = new StandaloneContactSetupFacade();
            setup.Initialize();
            
            // The table is taken once; each Load below fills it with the current contact.
            var contactTable = setup.Tables["Contact"];

            errorData.ExpectedCount = contactKeys.Count;

            foreach (var contactKey in contactKeys)
            {
                setup.Load(contactKey, false);

                var contactRow = contactTable.Rows.Find(contactKey);
                if (contactRow != null)
                {
                    var contactFileAs = contactRow.Field<string>("file_as");
                    var contactName = contactRow.Field<string>("name");

                    // FirstId is set only from the first contact found, while LastId follows each
                    // contact, so together they mark the range that was reached.
                    if (string.IsNullOrEmpty(errorData.FirstId)) { errorData.FirstId = contactFileAs; }
                    errorData.LastId = contactFileAs;
                    errorData.ProcessedCount++;

                    string errorMessage = null;

                    // A wait with a zero timeout only checks whether the event is set, without
                    // blocking.
                    if (cancelRequested.WaitOne(0, false))
                    {
                        errorMessage = ClientManagementStrings.ContactViewPresenter_UserCanceledGeneration;
                        cancelled = true;
                    }
                    else
                    {
                        errorData.ReportProgress(reportProgress);

                        // Delete returns false on failure, and the error text is then read from
                        // the facade's data before it is cleared.
                        if (!setup.Delete(contactKey, target))
                        {
                            errorMessage = DataSetTools.GetFirstError(setup);
                        }
                        // The data is cleared after every attempt so that the next Load begins
                        // with an empty table.
                        setup.ClearData();
                    }

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        errorData.AddError(contactFileAs, contactName, allTerms.Translate(errorMessage, null));
                        errorData.ReportProgress(reportProgress);
                    }

                    if (cancelled) 
                    { 
                        // drop out of the loop because the user has cancelled generation
                        break; 
                    }
                }
            }

            // return error data (if there are errors to report)
            return errorData.ErrorTable.Rows.Count > 0 ? errorData : null;
        }

        public void RefreshView()
        {
            // Uses the filter the view currently holds instead of one carried by an event.
            BeginGetContacts(_contactView.CurrentContactFilter);
        }

        void contactView_RefreshRequested(object sender, ApplyFilterEventArgs e)
        {
            BeginGetContacts(e);
        }

        void BeginGetContacts(ApplyFilterEventArgs args)
        {
            // Set before the cancel, so the grid shows that it is loading even while an older
            // query is still being cancelled.
            _contactView.ContactsLoading = true;

            /*
             * Next, we cancel any current requests.
             */
            _contactTaskQueue.CancelAllTasksAsync();

            /*
             * Grab the properties we need to grab.
             * IMPORTANT:  All of these variables are thread-related on the UI thread.
             */
            var resultLimit = _contactView.ResultLimit;
            // These are read before queuing because the query delegate runs away from the UI
            // thread and must not touch the view.
            var sortedElements = _contactView.SortedElements;
            var visibleCustomFieldKeys = CustomFieldValueQueryReference.VisibleCustomFieldKeys(_contactView.VisibleColumnNames);

            // Any earlier query was cancelled above, so this result is normally the only one
            // bound.
            _contactTaskQueue.EnqueueSkippableFunction(
                /*
                 * What happens on the second thread
                 */
                () => _contactTask.GetContacts(args, resultLimit, sortedElements, visibleCustomFieldKeys),
                /*
                 * What happens back on the main thread
                 */
                result =>
                {
                    // The false here contrasts with the true used for the empty binding in the
                    // constructor.
                    _contactView.SetContactBinding(result.Item1, "Contact", result.Item2, false);
                    _contactView.PerformTranslation(false);
                    _contactView.ContactsLoading = false;
                });
        }

        public void RefreshInteractions(bool contactKeyChanged)
        {
            BeginGetInteractions(contactKeyChanged);
        }

        void BeginGetInteractions(bool contactKeyChanged)
        {
            // A filter change with no selected contact does nothing, but a change of selection
            // always reloads, so the grid is cleared when the selection becomes empty.
            if (!contactKeyChanged && !_contactView.CurrentContactKey.HasValue) { return; }
            // With no selected contact, -1 is passed as the key.
            var contactKey = _contactView.CurrentContactKey ?? -1;

            // Performance: Cancel any pending requests
            _interactionTaskQueue.CancelAllTasksAsync();

            _contactView.InteractionsLoading = true;
            /*
             * Grab the properties we need to grab.
             * IMPORTANT:  All of these variables are thread-related on the UI thread.
             */
            var resultLimit = _interactionView.ResultLimit;
            // ToArray takes a copy of the sort order, so later changes in the view do not affect
            // the queued query.
            var sortedElements = _interactionView.SortedElements.ToArray();
            var recentOnly = _interactionView.RecentOnlyChecked;
            var visibleCustomFieldKeys = CustomFieldValueQueryReference.VisibleCustomFieldKeys(_interactionView.VisibleColumnNames);

            _interactionTaskQueue.EnqueueSkippableFunction(
                /*
                 * What happens on the second thread
                 */
                () => _interactionTask.GetContactInteractions(contactKey, recentOnly, resultLimit, sortedElements, visibleCustomFieldKeys),
                /*
                 * What happens back on the main thread
                 */
                result =>
                {
                    // The interaction result is bound through the contact view, and both views are
                    // then translated.
                    _contactView.SetClientInteractionBinding(result.Item1, "Interaction", result.Item2);
                    _contactView.PerformTranslation();
                    _contactView.InteractionView.PerformTranslation();
                    _contactView.InteractionsLoading = false;
                });
        }


        #region Implementation of IDisposable

        /// <summary>
        /// Standard Dispose(bool) implementation
        /// </summary>
        /// <param name="disposing">True when called via Dispose(),
        /// false if called from the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only pending work is cancelled; the view event handlers stay subscribed.
                _contactTaskQueue.CancelAllTasksAsync();
                _interactionTaskQueue.CancelAllTasksAsync();
            }
        }

        /// <summary>
        /// Standard method to properly dispose an object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
