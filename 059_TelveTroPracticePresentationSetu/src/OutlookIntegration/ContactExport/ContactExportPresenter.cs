/*
 * Exports the contacts a user has ticked in a bound list into a chosen Outlook contacts folder as
 * a background operation, and drives that export from a presenter tied to the export screen. The
 * presenter fills the screen's contact list from a shared data set, copies the screen's folder and
 * list into one reused ContactExportAsyncOperation, and starts it. Progress events raise the
 * screen's exported count, and completion or failure shows the results. The operation collects
 * selected contacts by unique identifier, then looks up the Outlook contacts tagged with each
 * identifier: found ones are overwritten property by property, otherwise a new contact is created.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using JetBrains.Annotations;
using System.ComponentModel;
using TelveTro.Practice.Resources;
using System.Threading;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    /// <summary>
    /// Each run's state lives in the two dictionaries, which DoWork clears first so that a reused
    /// instance starts empty.
    /// </summary>
    internal class ContactExportAsyncOperation : AsyncOperation, IDisposable
    {
        #region Fields

        private bool _disposed;
        /// <summary>
        /// Selected contacts keyed by UniqueIdentifier; that key is what GetOutlookContacts
        /// searches for in Outlook, so each entry leads either to one new contact or to updates of
        /// the matching ones.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, PracticeContact> _practiceContactsToExport = new System.Collections.Generic.Dictionary<string, PracticeContact>();
        private readonly System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OutlookContact>> _outlookContactsCreatedByPractice = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<OutlookContact>>();
        #endregion

        #region Constructor

        public ContactExportAsyncOperation(ISynchronizeInvoke target)
            : base(target)
        {
        }

        #endregion

        #region Properties

        [CanBeNull]
        public OutlookFolderReference ExportFolder { get; set; }

        /// <summary>
        /// Enumerated by DoWork without a null check, so it must be set before the run starts; only
        /// items with Selected set are exported.
        /// </summary>
        [NotNull]
        public BindingList<PracticeContact> Contacts { get; set; }

        #endregion

        #region Methods

        protected override void DoWork()
        {
            try
            {
                // Cleared first because the presenter reuses one instance across exports.
                _practiceContactsToExport.Clear();
                _outlookContactsCreatedByPractice.Clear();

                // With no folder, nothing is exported and no progress is reported.
                if (ExportFolder == null) return;

                foreach (var contact in Contacts)
                {
                    if (!contact.Selected) continue;
                    // Dictionary.Add throws on a repeated UniqueIdentifier; the catch below logs
                    // it, and the run ends before any Outlook write.
                    _practiceContactsToExport.Add(contact.UniqueIdentifier, contact);
                }

                // The folder is taken into a using block so that it is disposed once synchronizing
                // ends.
                using (var folder = ExportFolder.MapiFolder)
                {
                    if (folder == null) return;
                    Synchronize(folder, SynchronizeMethod.PracticeWins);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including an Outlook failure partway through the loop, is logged
                // as a warning and not rethrown, so contacts handled before it stay written.
                Logger.Warning(ex);
            }
        }

        [NotNull]
        private System.Collections.Generic.List<OutlookContact> GetOutlookContacts([NotNull]string uniqueIdentifier)
        {
            var result = new System.Collections.Generic.List<OutlookContact>();
            if (ExportFolder == null) return result;

            using (var folder = ExportFolder.MapiFolder)
            {
                if (folder == null) return result;

                using (var items = folder.Items)
                {
                    try
                    {
                        // The identifier is placed inside single quotes in the filter text, so for
                        // an identifier abc the filter reads [PracticeCsContactKey] = 'abc'.
                        using (var filteredItems = items.Restrict(StringFormatter.Format("[PracticeCsContactKey] = '{0}'", uniqueIdentifier)))
                        {
                            var first = true;
                            // Walks the restricted items with GetFirst and GetNext; the next item
                            // is fetched before the current one may be disposed.
                            var item = filteredItems.GetFirst();
                            while (item != null)
                            {
                                // Items that are not a ContactItem are not added to the result,
                                // but the walk still moves past them.
                                var contactItem = item as ContactItem;
                                if (contactItem != null)
                                {
                                    var outlookContact = new OutlookContact(contactItem);
                                    result.Add(outlookContact);
                                    Logger.Info(StringFormatter.Format("Found Outlook contact: {0}", outlookContact.Name));
                                    first = false;
                                }

                                var disposable = item as IDisposable;
                                item = filteredItems.GetNext();

                                if (disposable != null && first)
                                    disposable.Dispose();
                            }
                        }
                    }
                    catch (OutlookComWrapperException)
                    {
                        // We expect this to be thrown if the restrict() failed to find any contacts.
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Applies the practice-wins rule: for each collected contact, existing tagged Outlook
        /// contacts are overwritten from practice data, or else a new one is created in the folder.
        /// Any other method throws. Progress is raised after each contact, whether it was updated
        /// or created.
        /// </summary>
        private void Synchronize([NotNull]MAPIFolder folder, SynchronizeMethod method)
        {
            if (method != SynchronizeMethod.PracticeWins)
                throw new NotImplementedException("Only Practice Wins synchronization is currently supported.");

            int contactCount = 0;
            foreach (var pair in _practiceContactsToExport)
            {
                // Cancellation is checked before each contact, so a cancel takes effect only after
                // the current contact is finished; contacts already written stay written.
                if (CancelRequested) return;

                var practice = pair.Value;
                Logger.Info(StringFormatter.Format("Attempting to sync Contact: '{0}' '{1}' '{2}'",
                    practice.Name, practice.FileAs, practice.ClientID));

                var outlooks = GetOutlookContacts(practice.UniqueIdentifier);
                if (outlooks.Count > 0)
                {
                    try
                    {
                        UpdateOutlookContact(practice, outlooks);
                    }
                    finally
                    {
                        // The found wrappers are disposed here even if the copy throws, because
                        // GetOutlookContacts hands their ownership to this loop.
                        foreach (var outlook in outlooks)
                        {
                            if (outlook != null)
                                outlook.Dispose();
                        }
                    }
                }
                else
                {
                    CreateOutlookContact(folder, practice);
                }

                contactCount++;
                // The percentage is computed in decimal and then truncated: the first of 3
                // contacts gives 1/3*100 = 33.33, which is sent as 33, and the last gives 100. The
                // divisor is never zero here, because the loop only runs when there are entries.
                base.OnProgressChanged(new ProgressIndicator.ProgressIndicatorChangedEventArgs((int)((decimal)contactCount / _practiceContactsToExport.Count * 100), StringFormatter.Format(SetupStrings.ContactSync_ContactExportAsyncOperation_ExportingContacts, Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(Common.Glossary.CustomTerm.clientPlural).Plural)));
            }

            ReleaseOutlookContacts();
        }

        /// <summary>
        /// Adds a new contact item to the folder and fills it from the practice contact; if Add
        /// does not yield a ContactItem, nothing is written.
        /// </summary>
        private static void CreateOutlookContact([NotNull]MAPIFolder folder, PracticeContact practice)
        {
            using(var items = folder.Items)
            {
                var newItem = items.Add(OlItemType.olContactItem) as ContactItem;
                if (newItem != null)
                {
                    // The wrapper is disposed after CopyAndCommit returns, whether or not the save
                    // succeeded.
                    using(var newContact = new OutlookContact(newItem))
                    CopyAndCommit(practice, newContact);
                }
            }
        }

        /// <summary>
        /// Copies the IContact properties from the practice contact to the Outlook contact, then
        /// saves. An Outlook wrapper failure during the copy skips the save and is only logged;
        /// other exceptions propagate up to DoWork. Commit returns null on success, or a result
        /// object that may carry an exception on failure; neither case throws here.
        /// </summary>
        private static void CopyAndCommit([NotNull]PracticeContact practice, [NotNull]OutlookContact outlookContact)
        {
            var copyOK = true;
            try
            {
                ContactUtilities.ContactCopy(practice, outlookContact);
            }
            catch (OutlookComWrapperException OEx)
            {
                copyOK = false;
                Logger.Warning("Synchronize: Could not copy contact: " + outlookContact.Name);
                Logger.Warning(OEx);
            }

            if (copyOK)
            {
                var result = outlookContact.Commit();
                if (result != null)
                {
                    Logger.Warning("Synchronize: Could not save to Outlook contact: " + outlookContact.Name);
                    if (result.Exception != null) Logger.Warning(result.Exception);
                }
                else
                {
                    Logger.Info(StringFormatter.Format("Synchronize: Created in Outlook contact: '{0}'.", outlookContact.Name));
                }
            }
        }

        /// <summary>
        /// Every Outlook contact carrying the identifier is overwritten with the same data, so
        /// duplicates in Outlook end up identical rather than being merged or removed.
        /// </summary>
        private static void UpdateOutlookContact(PracticeContact practice, System.Collections.Generic.IEnumerable<OutlookContact> outlooks)
        {
            foreach (var outlook in outlooks)
            {
                CopyAndCommit(practice, outlook);
            }
        }

        /// <summary>
        /// Disposes each wrapper in every list, then empties the lists and the dictionary, so a
        /// second call does nothing.
        /// </summary>
        private void ReleaseOutlookContacts()
        {
            if (_outlookContactsCreatedByPractice != null)
            {
                foreach (var list in _outlookContactsCreatedByPractice.Values)
                {
                    if (list != null)
                    {
                        foreach (var contact in list)
                        {
                            if (contact != null)
                                contact.Dispose();
                        }
                        list.Clear();
                    }
                }
                _outlookContactsCreatedByPractice.Clear();
            }
        }

        #endregion

        #region IDisposable Implementation
        ~ContactExportAsyncOperation()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// disposing is false on the finalizer path; the managed wrappers are then left alone,
        /// since they may already have been finalized.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    ReleaseOutlookContacts();
                }

                System.GC.SuppressFinalize(this);
                _disposed = true;
            }
        }
        #endregion
    }

    /// <summary>
    /// Creates one export operation lazily and releases it in Dispose; the view must be assigned
    /// before other members are used, since most of them go through View.
    /// </summary>
    public sealed class ContactExportPresenter : IDisposable
    {

        #region Fields

        private ContactExportAsyncOperation _contactExporter;
        
        private ContactExportScreen _view;
        private bool _disposed;
        /// <summary>
        /// Taken from the shared singleton once, at construction; DisplayPracticeContacts reads its
        /// rows from this instance after asking the singleton to load.
        /// </summary>
        private readonly ContactExportDataSet _contactSet = ContactExportPresenterData.Instance.DataSet;
        
        #endregion

        #region Constructor

        internal ContactExportPresenter()
        {
            
        }

        #endregion

        #region Properties

        internal ContactExportScreen View
        {
            get { return _view; }
            set
            {
                // The old view's handler is removed before switching, so a replaced screen no
                // longer triggers refreshes; the setter expects a non-null value because it
                // subscribes to the new view unconditionally.
                if (_view != value)
                {
                    if (_view != null) _view.ContactFilterChanged -= _view_ContactFilterChanged;
                    _view = value;
                    _view.ContactFilterChanged += _view_ContactFilterChanged;
                }
            }
        }


        /// <summary>
        /// Every filter change on the screen reloads the data and rebuilds the contact list.
        /// </summary>
        void _view_ContactFilterChanged(object sender, ContactFilterChangedEventArgs e)
        {
            Refresh(e.ContactFilterExpression);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resets the counter, creates and wires the operation on first use only so that handlers
        /// are never attached twice, then hands it the current folder and list before starting it.
        /// The view is the operation's ISynchronizeInvoke target, so the view must implement that
        /// interface.
        /// </summary>
        internal void ExportContactsAsync()
        {
            View.ExportedContactsCount = 0;
            if(_contactExporter == null)
            {
                _contactExporter = new ContactExportAsyncOperation(View);
                _contactExporter.ProgressChanged += new ProgressIndicator.ProgressIndicatorChangedEventHandler(_contactExporter_ProgressChanged);
                _contactExporter.Completed += new System.EventHandler(_contactExporter_Completed);
                _contactExporter.Failed += new ThreadExceptionEventHandler(_contactExporter_Failed);
            }
            // The folder and list are re-read on every call, so the reused operation picks up the
            // screen's latest selection.
            _contactExporter.ExportFolder = View.ExportFolder;
            _contactExporter.Contacts = View.Contacts;
            _contactExporter.StartDialog(View);
        }

        private void _contactExporter_Failed(object sender, ThreadExceptionEventArgs e)
        {
            _view.DisplayExportResults();
        }

        private void _contactExporter_Completed(object sender, EventArgs e)
        {
            // BeginInvoke queues DisplayExportResults on the view's thread without waiting for it.
            _view.BeginInvoke(new System.Windows.Forms.MethodInvoker(_view.DisplayExportResults));
        }

        private void _contactExporter_ProgressChanged(object sender, ProgressIndicator.ProgressIndicatorChangedEventArgs e)
        {
            // One increment per progress event; Synchronize raises one per contact handled, so a
            // run that is neither cancelled nor interrupted ends with the count equal to the
            // number of selected contacts.
            View.ExportedContactsCount = View.ExportedContactsCount + 1;
        }
        

        /// <summary>
        /// Loads the rows matching the filter into the shared data set, then replaces the screen's
        /// whole list with new PracticeContact objects built from those rows; the old objects are
        /// dropped. Always returns true.
        /// </summary>
        private bool DisplayPracticeContacts(Expression contactFilter)
        {
            ContactExportPresenterData.Instance.Load(contactFilter);
            View.Contacts.Clear();
            foreach (ContactExportDataSet.ContactRow row in _contactSet.Contact)
            {
                View.Contacts.Add(new PracticeContact(row));
            }
            return true;
        }

        public bool Refresh(Expression contactFilter)
        {
            return DisplayPracticeContacts(contactFilter);
        }

        #endregion

        #region IDisposable Implementation

        ~ContactExportPresenter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the export operation is released, and only on an explicit Dispose; the finalizer
        /// path just marks the instance as disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing && _contactExporter != null)
                {
                    _contactExporter.Dispose();
                    _contactExporter = null;
                }

                _disposed = true;
            }
        }
        #endregion
    }
}
