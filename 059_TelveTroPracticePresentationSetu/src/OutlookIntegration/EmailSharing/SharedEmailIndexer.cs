using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing
{
    /// <summary>
    /// Background loop that takes the shared "SharedEmailIndexer" app lock, indexes the shared
    /// folder tree and starts cleanup of deleted emails. StopRequested ends it from another thread.
    /// </summary>
    public sealed class SharedEmailIndexer : IDisposable
    {
        private static readonly int _idleDelaySeconds = AppConfigFile.OutlookIndexingIdleDelaySeconds;
        private static readonly int _itemAccessDelayMilliseconds = AppConfigFile.OutlookIndexingItemAccessDelayMilliseconds;
        private static readonly int _indexDelaySeconds = AppConfigFile.OutlookIndexingIndexDelaySeconds;
        private static readonly int _sleepDelayMilliseconds = AppConfigFile.OutlookIndexingSleepDelayMilliseconds;

        private readonly SafeMailItem _safeMailItem;
        private readonly EmailInteractionInserter _interactionInserter;
        private DeleteInteractionsAsyncOperation _deleter;
        private IAppLock _appLock;

        private bool _stopRequested;
        private object _stopRequestedLock = new object();
        private bool _disposed;

        public SharedEmailIndexer()
        {
            _safeMailItem = OutlookManager.Instance.CreateManagedType<SafeMailItem>();
            _interactionInserter = new EmailInteractionInserter();
        }

        /// <summary>
        /// Blocks until StopRequested is set or an exception escapes. The lock is always released
        /// on exit, and errors are logged but not rethrown.
        /// </summary>
        public void Index()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("SharedEmailIndexer");
            }

            try
            {
                do
                {
                    // If we've been asked to stop indexing, do so immediately.
                    if (StopRequested)
                    {
                        break;
                    }

                    // ReadyToIndex returns with the exclusive lock held whenever the folder is not
                    // null.
                    using (MAPIFolder folder = ReadyToIndex())
                    {
                        if (folder != null)
                        {
                            Logger.Info(StringFormatter.Format("SharedEmailIndexer: Starting to index folder at '{0}'.", DateTime.Now.ToString("g", CultureInfo.InvariantCulture)));

                            string entryID;
                            string storeId;
                            int storeKey;
                            // Only storeKey is used here. It tags each indexed email with its
                            // store.
                            Utilities.GetCurrentSharedFolder(out entryID, out storeId, out storeKey);

                            GatherFromFolder(folder, storeKey);

                            Logger.Info(
                                StringFormatter.Format("SharedEmailIndexer: Finished indexing folder at '{0}'.",
                                                       DateTime.Now.ToString("g", CultureInfo.InvariantCulture)));
                        }
                    }

                    // If we've been asked to stop indexing, do so immediately.
                    if (StopRequested)
                    {
                        break;
                    }

                    // Start a new AO to clean up deleted emails.  If one is already running, just let it continue.
                    if (_deleter == null || _deleter.IsDone)
                    {
                        _deleter = new DeleteInteractionsAsyncOperation();
                        _deleter.DeleteMissingEmailsOnly = true;
                        _deleter.DataService = ServiceManager.CurrentDataService;
                        _deleter.NameSpace = OutlookManager.Instance.MapiNamespace;
                        _deleter.Start();
                    }

                    // The lock is still held during this sleep, so other clients cannot index
                    // until the next pass ends.
                    Sleep(_indexDelaySeconds * 1000);
                }
                while (!StopRequested);
            }
            catch (Exception ex)
            {
                Logger.Info("SharedEmailIndexer: Finished indexing folder b/c of an error.");
                Logger.Info(ex);
            }
            finally
            {
                try
                {
                    ReleaseExclusiveEmailIndexingRights();
                }
                catch (Exception)
                {
                    // do nothing if an exception is thrown while trying to release lock.
                }
            }
        }

        /// <summary>
        /// Returns the folder with the lock held, or null once a stop is requested. The lock is
        /// never kept while idling.
        /// </summary>
        private MAPIFolder ReadyToIndex()
        {
            // Loop until we are or until the indexer has been stopped.
            while (true)
            {
                // If we've been asked to stop indexing, do so immediately.
                if (StopRequested)
                {
                    return null;
                }

                // First, see if we can gain exclusive rights to index email.
                if (GetExclusiveEmailIndexingRights())
                {
                    // Only index when email indexing is enabled.
                    if (OutlookUtilities.IndexEmailEnabled(ServiceManager.CurrentDataService))
                    {
                        // Get the folder whose email needs to be indexed.
                        MAPIFolder result = FolderToIndexValid();

                        // If the shared mailbox folder is accessible, then index it.
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }

                // First release the exclusive lock held by the db and then go to sleep.  We don't want to hold a lock on the
                // database while sleeping.
                ReleaseExclusiveEmailIndexingRights();

                Sleep(_idleDelaySeconds * 1000);
            }
        }

        /// <summary>
        /// Returns null if no shared folder is configured or the current profile can't open it.
        /// </summary>
        private static MAPIFolder FolderToIndexValid()
        {
            try
            {
                string entryId;
                string storeId;
                int storeKey;

                bool shared = Utilities.GetCurrentSharedFolder(out entryId,
                                                               out storeId,
                                                               out storeKey);
                if (shared)
                {
                    return OutlookManager.Instance.MapiNamespace.GetFolderFromID(entryId, storeId);
                }
            }
            catch (OutlookComWrapperException)
            {
                // The shared folder isn't accessible for the current Outlook profile.
            }
            return null;
        }

        /// <summary>
        /// Sleeps in slices of _sleepDelayMilliseconds so a stop is noticed within one slice. For
        /// example, 10000 ms with 500 ms slices takes 20 checks. The total can overshoot by up to
        /// one slice when it is not a multiple of the slice.
        /// </summary>
        private void Sleep(int totalSleepMilliseconds)
        {
            if (totalSleepMilliseconds <= _sleepDelayMilliseconds)
            {
                Thread.Sleep(totalSleepMilliseconds);
            }
            else
            {
                int noMorethanMillisecondsToSleep = totalSleepMilliseconds;
                while (noMorethanMillisecondsToSleep > 0)
                {
                    if (StopRequested)
                    {
                        break;
                    }
                    
                    Thread.Sleep(_sleepDelayMilliseconds);
                    noMorethanMillisecondsToSleep -= _sleepDelayMilliseconds;
                }
            }
        }

        /// <summary>
        /// Safe to call repeatedly. Nulling the field lets GetExclusiveEmailIndexingRights try
        /// again later.
        /// </summary>
        private void ReleaseExclusiveEmailIndexingRights()
        {
            if (_appLock != null)
            {
                try
                {
                    _appLock.Dispose();
                }
                catch (Exception)
                {
                    // If the lock can't be released, that's ok since we're disposing the db connection which frees all 
                    // locks anyway.
                }

                _appLock = null;
            }
        }

        /// <summary>
        /// Returns false if the lock can't be had within the configured timeout, so the caller
        /// retries after idling.
        /// </summary>
        private bool GetExclusiveEmailIndexingRights()
        {
            if (_appLock != null)
            {
                // Already have exclusive rights.
                return true;
            }

            try
            {
                _appLock = ServiceManager.CurrentDataService.ObtainAppLock("SharedEmailIndexer", AppLockMode.Exclusive, PracticeAppConfigFile.AppLockTimeoutMilliseconds);
                if (_appLock != null)
                {
                    return true;
                }
            }
            catch (AppLockException)
            {
                // Could not get exclusive access, so try again later.
            }
            return false;
        }

        /// <summary>
        /// Emails that are already indexed are skipped, so running a folder again adds no
        /// duplicates.
        /// </summary>
        private void IndexEmail(MailItem email, int outlookStoreKey)
        {
            try
            {
                if (!_interactionInserter.IsEmailIndexed(email.EntryID))
                {
                    // The single shared SafeMailItem is pointed at each email in turn, so this
                    // method is not reentrant.
                    _safeMailItem.Item = email;

                    bool result = _interactionInserter.AddEmailToIndex(email, _safeMailItem, outlookStoreKey);
                    if (!result)
                    {
                        Logger.Warning("IndexEmail failed: Could not AddEmailToIndex.");
                    }
                }
            }
            catch (OutlookComWrapperException ex)
            {
                Logger.Info(ex);
            }
        }

        /// <summary>
        /// Indexes items and then recurses into subfolders. A COM failure in either half is logged
        /// and does not stop the other half.
        /// </summary>
        private void GatherFromFolder(MAPIFolder folder, int outlookStoreKey)
        {
            if (folder == null)
            {
                return;
            }

            try
            {
                using (Items items = folder.Items)
                {
                    if (items.Count > 0)
                    {
                        GatherItems(items, outlookStoreKey);
                    }
                }
            }
            catch (OutlookComWrapperException ex)
            {
                // this happens if we're in Outlook offline mode so log a warning and continue.
                Logger.Warning("SharedEmailIndexer: Could not access items in a folder.");
                Logger.Warning(ex);
            }

            try
            {
                using (Folders folders = folder.Folders)
                {
                    MAPIFolder sibling = null;
                    MAPIFolder currentFolder = null;

                    try
                    {
                        currentFolder = folders.GetFirst();

                        // Checks stop and enablement before each subfolder, so a long tree can be
                        // abandoned between folders.
                        while (currentFolder != null && !StopRequested && OutlookUtilities.IndexEmailEnabled(ServiceManager.CurrentDataService))
                        {
                            // Recursive call to drill into each sub folders
                            GatherFromFolder(currentFolder, outlookStoreKey);

                            // Releases old folder object and moves to next folder
                            sibling = currentFolder;
                            // The next folder is fetched before the current one is disposed,
                            // because the enumeration position depends on the current object.
                            currentFolder = folders.GetNext();
                            sibling.Dispose();
                            sibling = null;
                        }
                    }
                    finally
                    {
                        // Make sure the last folder is freed.
                        if (currentFolder != null)
                        {
                            currentFolder.Dispose();
                        }

                        if (sibling != null)
                        {
                            sibling.Dispose();
                        }
                    }
                }
            }
            catch (OutlookComWrapperException ex)
            {
                // this happens if we're in Outlook offline mode so log a warning and continue.
                Logger.Warning(ex);
            }
        }

        /// <summary>
        /// Walks items with GetFirst/GetNext. Each item object is released as soon as the next has
        /// been fetched.
        /// </summary>
        private void GatherItems(Items items, int outlookStoreKey)
        {
            IDisposable item = null;
            object itemGeneric = null;
            int accessCount = 0;

            try
            {
                itemGeneric = items.GetFirst();

                while (itemGeneric != null)
                {
                    if (StopRequested)
                    {
                        break;
                    }

                    // Enablement costs a database query, so it is only checked on every fifth item
                    // (counts 0, 5, 10…).
                    if (accessCount % 5 == 0 && !OutlookUtilities.IndexEmailEnabled(ServiceManager.CurrentDataService))
                    {
                        break;
                    }
                    accessCount++;

                    // Join(0) pumps pending COM messages on this thread without blocking.
                    Thread.CurrentThread.Join(0);

                    // Sleep so we don't bring Outlook to its knees.
                    Sleep(_itemAccessDelayMilliseconds);

                    MailItem currentItem = itemGeneric as MailItem;
                    if (currentItem != null)
                    {
                        IndexEmail(currentItem, outlookStoreKey);
                    }

                    item = itemGeneric as IDisposable;

                    // Releases current email object and moves to next email in the folder 
                    itemGeneric = items.GetNext();

                    if (item != null)
                    {
                        item.Dispose();
                        item = null;
                    }
                }
            }
            catch (OutlookComWrapperException oe)
            {
                // this happens if we're in Outlook offline mode so log a warning and continue.
                Logger.Info(StringFormatter.Format("SharedEmailIndexer: GatherItems failed at '{0}'.", DateTime.Now.ToString("g", CultureInfo.InvariantCulture)));
                Logger.Warning(oe);
            }
            catch (Exception ex)
            {
                Logger.Warning(ex);
            }
            finally
            {
                // Frees whichever item objects were still held when a stop or an exception left
                // the loop.
                if (item != null)
                {
                    item.Dispose();
                }

                IDisposable idisposable = itemGeneric as IDisposable;
                if (idisposable != null)
                {
                    idisposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Locked so that writes from the UI thread are seen by the indexing thread.
        /// </summary>
        public bool StopRequested
        {
            get
            {
                lock (_stopRequestedLock)
                {
                    return _stopRequested;
                }
            }
            set
            {
                lock (_stopRequestedLock)
                {
                    _stopRequested = value;
                }
            }
        }

        /// <summary>
        /// Only the managed path releases the lock and the mail item. The finalizer path only marks
        /// the object disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    ReleaseExclusiveEmailIndexingRights();

                    // Dispose managed resources.
                    if (_safeMailItem != null)
                    {
                        _safeMailItem.Dispose();
                    }
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~SharedEmailIndexer()
        {
            Dispose(false);
        }
    }
}
