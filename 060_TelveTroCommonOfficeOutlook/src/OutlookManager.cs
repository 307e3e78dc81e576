using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Common.Office.Outlook
{
    /// <summary>
    /// Simple implementation of an OutlookManager class.
    /// </summary>
    public sealed class OutlookManager : IOutlookManager
    {
        #region Static Outlook Wrappers

        /// <summary>
        /// Singleton padlock
        /// </summary>
        // ReSharper disable RedundantNameQualifier
        private static readonly object padlock = new object();
        // ReSharper restore RedundantNameQualifier

        /// <summary>
        /// instance singleton
        /// </summary>
        private static OutlookManager _managerInstance;

        /// <summary>
        ///   Backing field for OutlookInstalled property
        /// </summary>
        private static bool? _outlookInstalled;

        #endregion

        /// <summary>
        /// Instantiates the OutlookManager.
        /// </summary>
        private OutlookManager() { }

        /// <summary>
        /// Provides cleanup in the case of a Garbage Collection run
        /// </summary>
        ~OutlookManager()
        {
            // Only managed cleanup exists, and it runs only when disposing is true, so a finalizer
            // pass releases none of the COM wrappers.
            Dispose(false);
        }

        /// <summary>
        /// Provides the singleton instance of OutlookManager.
        /// </summary>
        public static IOutlookManager Instance
        {
            get
            {
                return InstanceInternal;
            }
        }

        /// <summary>
        /// Provides the singleton instance of OutlookManager.
        /// </summary>
        internal static OutlookManager InstanceInternal
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both passed the outer test from each
                // creating an instance.
                if (_managerInstance == null)
                {
                    // ReSharper disable LockThisWarning
                    lock (padlock)
                    {
                        if (_managerInstance == null)
                        {
                            _managerInstance = new OutlookManager();
                        }
                    }
                    // ReSharper restore LockThisWarning
                }

                return _managerInstance;
            }
        }


        /// <summary>
        /// Provides access to the RDOSession for this instance
        /// </summary>
        internal RDOSession RDO
        {
            get
            {
                // Null until Initialize has run, and it stays null if creating the Redemption
                // session failed, so callers must allow for null.
                return _rdoSessionInstance;
            }
        }

        #region Quick Wrappers

        /// <summary>
        /// Compares two entryIDs
        /// </summary>
        /// <param name="id1">entryID</param>
        /// <param name="id2">entryID</param>
        /// <returns>True if same, False if different</returns>
        public bool CompareEntryIDs(string id1, string id2)
        {
            // Throws a NullReferenceException when the Redemption session is missing, because RDO
            // is not checked for null here.
            return RDO.CompareEntryIDs(id1, id2);
        }

        #endregion

        #region Private members

        private Application _applicationInstance;

        private NameSpace _mapiNamespace;

        private RDOSession _rdoSessionInstance;

        private string _applicationVersion;



        private bool IsInitialized
        {
            get
            {
                // The Redemption session is left out of this test on purpose: a manager without it
                // still counts as initialized and only loses the features that need it.
                return _mapiNamespace != null && _applicationInstance != null;
            }
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Initializes the OutlookManager.  An exception will be thrown if Outlook is not setup properly.
        /// </summary>
        public void Initialize()
        {
            // Repeated calls do nothing once both the application and the namespace are set.
            if (IsInitialized)
            {
                return;
            }

            // The Outlook objects have to be created on the foreground UI thread, so background
            // threads are turned away before any COM object exists.
            if (System.Threading.Thread.CurrentThread.IsBackground)
            {
                throw new InvalidOperationException("Initialize must be called on main thread");
            }

            // Starts out as a failure and is cleared only when both the application and the MAPI
            // namespace were obtained, so a null result from either one still ends in a throw.
            Exception initializationFailed = new InvalidOperationException("Initialization failed.");
            try
            {
                Application application = COMWrapper.CreateInstance<Application>();

                if (application != null)
                {
                    NameSpace nameSpace = application.GetNamespace("MAPI");
                    if (nameSpace != null)
                    {
                        _applicationInstance = application;
                        _mapiNamespace = nameSpace;

                        // Cleared before the optional steps run; the Redemption session and both
                        // default folders catch their own failures, so none of them can undo a
                        // successful initialization.
                        initializationFailed = null;
                        // Must run after _mapiNamespace is set, because the Redemption session
                        // borrows the namespace's MAPIOBJECT.
                        InitializeRDO();
                        InitializeCalendarFolder();
                        InitializeTaskFolder();
                    }
                }
            }
            catch (Exception e)
            {
                initializationFailed = new OutlookComWrapperException(e, true);
            }
            if (initializationFailed != null)
            {
                // Releases whatever was partly created so that IsInitialized stays false and a
                // later call can try again.
                Dispose(true);
                throw new OutlookComWrapperException(initializationFailed, true);
            }
        }

        private void InitializeTaskFolder()
        {
            try
            {
                // Only OutlookComWrapperException is caught here; any other exception reaches the
                // catch in Initialize and fails the whole initialization.
                DefaultTaskFolder = _mapiNamespace.GetDefaultFolder(OlDefaultFolders.olFolderTasks);
            }
            catch (OutlookComWrapperException e)
            {
                Logger.Warning(e);
                DefaultTaskFolder = null;
            }
        }

        private void InitializeCalendarFolder()
        {
            try
            {
                DefaultCalendarFolder = _mapiNamespace.GetDefaultFolder(OlDefaultFolders.olFolderCalendar);
            }
            catch(OutlookComWrapperException e)
            {
                Logger.Warning(e);
                DefaultCalendarFolder = null;
            }
        }

        private void InitializeRDO()
        {
            try
            {
                // The Redemption session is optional: on failure it stays null, and
                // GetEmailAddress then returns an empty string.
                _rdoSessionInstance = COMWrapper.CreateInstance<RDOSession>();
                if(_rdoSessionInstance != null)
                {
                    // Sharing the Outlook MAPI session means Redemption works on the same
                    // logged-on profile and does not open a second logon.
                    _rdoSessionInstance.MAPIOBJECT = _mapiNamespace.MAPIOBJECT;
                }
            }
            catch (Exception e)
            {
                _rdoSessionInstance = null;
                Logger.Warning(e);
            }
        }


        /// <summary>
        /// Returns the MAPI Name space.
        /// </summary>
        public NameSpace MapiNamespace
        {
            get
            {
                if (!IsInitialized)
                {

                    // Rethrows the most recent wrapper failure so callers see why initialization
                    // did not succeed.
                    throw new OutlookComWrapperException(OutlookComWrapperException.LastExceptionThrown, true);
                }
                return _mapiNamespace;
            }
        }

        /// <summary>
        /// Returns the Outlook application.
        /// </summary>
        private Application ApplicationInstance
        {
            get
            {
                if (!IsInitialized)
                {
                    throw new OutlookComWrapperException(OutlookComWrapperException.LastExceptionThrown, true);
                }
                return _applicationInstance;
            }
        }

        /// <summary>
        /// Creates a specified Outlook item.
        /// </summary>
        /// <param name="itemType">The type of item to create.</param>
        /// <returns>The created item.</returns>
        public object CreateItem(OlItemType itemType)
        {
            return ApplicationInstance.CreateItem((itemType));
        }

        /// <summary>
        /// Returns the default Outlook Tasks folder.
        /// </summary>
        [CanBeNull]
        public MAPIFolder DefaultTaskFolder { get; private set; }

        /// <summary>
        /// Returns the default Outlook Calendar folder.
        /// </summary>
        [CanBeNull]
        public MAPIFolder DefaultCalendarFolder { get; private set; }

        /// <summary>
        /// Returns true if Outlook is installed
        /// </summary>
        public static bool IsOutlookInstalled
        {
            get
            {
                // These checks run before the cache is read, so a change to the config or license
                // switch takes effect on the next call.
                if(AppConfigFile.OutlookDisable || !ZenlelixEnvironment.OfficeLicensed())
                {
                    return false;
                }
                // The costly type probing runs once per process, and its result is cached in
                // _outlookInstalled.
                if (_outlookInstalled == null)
                {
                    bool outlookSeemsToBeInstalled = true;

                    try
                    {
                        // Get a reference to each object type, we do this to verify they are all created with the interop code
                        Type[] requiredTypes = new[]
                                                   {
                                                       typeof (Application), 
                                                       typeof (SafeMailItem),
                                                       typeof (SafeTaskItem),
                                                       typeof (SafeAppointmentItem),
                                                       typeof (SafeMeetingItem),
                                                       typeof (SafeContactItem),
                                                   };
                        foreach (Type type in requiredTypes)
                        {
                            // Get a reference to the COM interface's type display name
                            ComProgIdAttribute comProgIdAttribute = ComProgIdAttribute.GetAttribute(type);
                            // A missing ProgID is a fault in the interop declarations, not on the
                            // user's machine, so it is logged as an error and the loop stops at
                            // once.
                            if (comProgIdAttribute == null || string.IsNullOrEmpty(comProgIdAttribute.Value))
                            {
                                // This is a programmer's error
                                outlookSeemsToBeInstalled = false;
                                Logger.Error(StringFormatter.Format("Outlook is not installed: No ProgID for type {0}. This type must exist on end user machine in order for Outlook to work.", type.ToString()));
                                break;
                            }
                            // get a reference to the COM type
                            Type comType = Type.GetTypeFromProgID(comProgIdAttribute.Value);
                            // ensure we found a type that implements the specified interface
                            if (comType == null)
                            {
                                // No break here, so every required type is probed and each missing
                                // ProgID is logged.
                                outlookSeemsToBeInstalled = false;
                                Logger.Info(
                                    StringFormatter.Format(
                                    "Outlook is not installed: could not create type {0}.", comProgIdAttribute.Value));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        outlookSeemsToBeInstalled = false;
                        Logger.Warning(
                            StringFormatter.Format(
                            "Outlook is not installed: Exception thrown when calling OutlookManager.IsOutlookInstalled. Exception: {0}.", e.ToString()));
                    }

                    _outlookInstalled = outlookSeemsToBeInstalled;
                }

                return (bool)_outlookInstalled;
            }
        }

        /// <summary>
        /// Returns the application version
        /// </summary>
        public string ApplicationVersion
        {
            get
            {
                // Cached after the first successful read; an empty version string is fetched again
                // on the next call.
                if (string.IsNullOrEmpty(_applicationVersion))
                {
                    _applicationVersion = ApplicationInstance.Version;
                }

                return _applicationVersion;
            }
        }

        /// <summary>
        /// Determines if the email string can be resolved to a local exchange user
        /// </summary>
        /// <param name="recipientName">The email string to determine if it can be resolved to a local exchange user, must not be null or empty string</param>
        /// <returns>True if the specified email resolved to a local exchange user</returns>
        /// <seealso cref="Utilities.OpenItem(string,string,System.Windows.Forms.IWin32Window)"/>
        public bool IsExchangeUser([NotNull]string recipientName)
        {
            // An address that does NOT match the configured email pattern counts as an Exchange
            // user, because an Exchange entry resolves to a non-SMTP address. An empty result from
            // GetEmailAddress is therefore treated as Exchange when the pattern rejects empty
            // text.
            return !System.Text.RegularExpressions.Regex.IsMatch(GetEmailAddress(recipientName),
                                                                  AppConfigFile.EmailValidationExpression);
        }

        /// <summary>
        /// Gets an exchange user's email address
        /// </summary>
        /// <param name="recipientName">The email string to determine if it can be resolved to a local exchange user, must not be null or empty string</param>
        /// <returns>The specified exchange user's email address</returns>
        /// <exception cref="OutlookComWrapperException">Thrown if OutlookManager is not initialized</exception>
        /// <exception cref="ArgumentException">If recipientName is null or empty</exception>
        public string GetEmailAddress([NotNull]string recipientName)
        {
            if (!IsInitialized)
            {
                throw new OutlookComWrapperException(
                    OutlookComWrapperException.LastExceptionThrown, true);
            }

            if( string.IsNullOrEmpty(recipientName) )
            {
                throw new ArgumentException( 
                    "recipientName cannot be null or empty string" );
            }

            string result = string.Empty;
            // Returns an empty string when there is no Redemption session.
            if(null == _rdoSessionInstance)
            {
                return result;
            }
            using(RDOAddressBook addressBook = _rdoSessionInstance.AddressBook)
            {
                using(RDOAddressEntry addressEntry = addressBook.ResolveName(recipientName, false, null))
                {
                    // ResolveName's result is used without a null check.
                    result = addressEntry.Address;
                }
            }

            return result;
        }

        /// <summary>
        /// Creates a generic wrapper type by instantiating the the COM object from the 
        /// com interface
        /// </summary>
        /// <typeparam name="T">The type of COM interop object to instantiate</typeparam>
        /// <returns>The COM object wrapped in the C# interface specified</returns>
        /// <exception cref="ArgumentNullException">
        /// If the type specified is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If the type is not an interface.
        /// If the main interface does not have the com type attribute specified.
        /// If the type specified could not be created.
        /// </exception>
        /// <exception cref="InvalidCastException">
        /// If the type specified could not be wrapped into the interface, most likely
        /// due to the COM class not actually implementing the interface.
        /// </exception>
        public T CreateManagedType<T>()
        {
            return COMWrapper.CreateInstance<T>();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes any objects that need disposal and releases any COM type information.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Release order: folders first, then the namespace and the application, and the
                // Redemption session last. The fields are nulled afterwards so IsInitialized
                // reports false and Dispose can run more than once.
                SafeDispose(DefaultCalendarFolder);
                SafeDispose(DefaultTaskFolder);
                SafeDispose(_mapiNamespace);
                SafeDispose(_applicationInstance);
                SafeDispose(_rdoSessionInstance);
                DefaultCalendarFolder = null;
                DefaultTaskFolder = null;
                _mapiNamespace = null;
                _applicationInstance = null;
                _rdoSessionInstance = null;
            }

            
        }

        /// <summary>
        /// Exceptions raised while releasing are logged and swallowed, so one failed release does
        /// not stop the others.
        /// </summary>
        private static void SafeDispose([CanBeNull]IDisposable disposableObject)
        {
            try
            {
                if (disposableObject != null)
                {
                    disposableObject.Dispose();
                }
            }
            catch (Exception e)
            {
                Logger.Info(e);
            }
        }

        #endregion

        public void SendEmail(string recipientAddress, string subject, string body, OlBodyFormat bodyFormat)
        {
            // Redemption's SafeMailItem wraps the Outlook item, so that recipients, body and Send
            // go through Redemption rather than the Outlook object model.
            using (MailItem mailItem = InstanceInternal.CreateMailItem())
            using (SafeMailItem safeMail = COMWrapper.CreateInstance<SafeMailItem>())
            {
                safeMail.Item = mailItem;

                using (SafeRecipients recipients = safeMail.Recipients)
                {
                    IDisposable recipient = null;
                    try
                    {
                        recipient = recipients.Add(recipientAddress);
                        // A null subject leaves the item's default subject in place, while an
                        // empty string clears it.
                        if (subject != null)
                            mailItem.Subject = subject;

                        // A null or empty body is not written at all.
                        if (!string.IsNullOrEmpty(body))
                        {
                            if (bodyFormat == OlBodyFormat.olFormatHTML)
                            {
                                safeMail.HTMLBody = body;
                            }
                            else
                            {
                                safeMail.Body = body;
                            }
                        }
                        safeMail.Send();
                    }
                    finally
                    {
                        if (recipient != null)
                        {
                            recipient.Dispose();
                        }
                    }
                }
            }
        }

        public static bool EmailLogFiles(
            IntPtr windowHandle, string emailName, string emailAddress, string subject, string body)
        {
            // The XML log sink is preferred and the text sink is the fallback. With neither
            // configured there are no files to send.
            LogFileBase sink = (LogFileBase)Logger.XmlSink ?? Logger.TextSink;
            if (sink == null)
            {
                MessageBox.Show(OfficeStrings.OutlookManager_LoggingNotConfiguredError);
                return false;
            }

            FileInfo[] logFiles = sink.LogFiles;
            bool hasFiles = false;

            Mapi mapi = new Mapi();
            // Simple MAPI comes first. The COM route below is tried only when sending through it
            // fails.
            if (!mapi.Logon(windowHandle))
            {
                MessageBox.Show(mapi.ErrorMessage(Formatter.CurrentUICulture));
                return false;
            }

            try
            {
                foreach (FileInfo logFileEntry in logFiles)
                {
                    // Log files that have been removed since the sink listed them are skipped.
                    if (logFileEntry.Exists)
                    {
                        mapi.Attach(logFileEntry.FullName);
                        hasFiles = true;
                    }
                }

                if (!hasFiles)
                {
                    MessageBox.Show(OfficeStrings.OutlookManager_NoLogFilesError);
                    return false;
                }

                // With no address, no recipient is added and the user fills it in. The display
                // name defaults to the address.
                if (!string.IsNullOrEmpty(emailAddress))
                {
                    if (string.IsNullOrEmpty(emailName))
                    {
                        emailName = emailAddress;
                    }

                    mapi.AddRecip(emailName, emailAddress, false);
                }

                if (!mapi.Send(subject, body, false))
                {
                    // A user cancel ends the method with false and no fallback. Other errors fall
                    // back to composing the mail through the Outlook object model.
                    if (mapi.ErrorCode != MapiErrorCode.MAPI_USER_ABORT)
                    {
                        Logger.Info(mapi.ErrorMessage(Formatter.CurrentUICulture));
                        try
                        {
                            if (!SendLogFileUsingComWrapper(emailAddress, subject, body, logFiles))
                            {
                                return false;
                            }
                        }
                        catch (OutlookComWrapperException e)
                        {
                            // An error in the COM fallback is shown, but execution still goes on
                            // to archive the logs and return true.
                            OutlookErrorForm.Show(null, e);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                // Log files are archived only after a send that did not fail or was not cancelled.
                string warning = Logger.ArchiveEmailedLogs(Formatter.CurrentUICulture);
                if(!string.IsNullOrEmpty(warning))
                {
                    MessageBox.Show(warning);
                }
            }
            finally
            {
                // Runs on every path after a successful Logon, including the early returns.
                mapi.Logoff();
            }

            return true;
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", 
            MessageId = "System.Runtime.InteropServices.Marshal.FinalReleaseComObject(System.Object)")]
        private static bool SendLogFileUsingComWrapper(string emailAddress, string subject, string body, IEnumerable<FileInfo> logFiles)
        {
            List<IDisposable> attachmentsToBeDisposed = new List<IDisposable>();
            try
            {
                // Instance.CreateItem needs an initialized manager; otherwise it throws
                // OutlookComWrapperException, which the caller handles.
                using (MailItem mailItem = Instance.CreateItem(OlItemType.olMailItem) as MailItem)
                {
                    if (mailItem == null)
                    {
                        return false;
                    }

                    if (!string.IsNullOrEmpty(emailAddress))
                    {
                        mailItem.To = emailAddress;
                    }

                    mailItem.Subject = subject;
                    mailItem.Body = body;

                    using (Attachments attachments = mailItem.Attachments)
                    {
                        // Every listed file is attached, whether or not it still exists.
                        foreach (FileInfo logFileEntry in logFiles)
                        {
                            // Add returns an Attachment, which we should add to some collection and Dispose at the right time.
                            attachmentsToBeDisposed.Add(attachments.Add(logFileEntry.FullName, OlAttachmentType.olByValue, 1, null)); 
                        }
                    }

                    // Shown modally, so Sent below reflects what the user did in the compose
                    // window.
                    mailItem.Display(true);

                    try
                    {
                        return mailItem.Sent;
                    }
                    catch( OutlookComWrapperException)
                    {
                        // On some machines (eg with no default mail profile installed), 
                        // reading the property causes an exception. The user has already indicated 
                        // they were done editing by closing the item,
                        // so ignoring the exception is very reasonable, and avoids extra prompting.
                        return true;
                    }
                }
            }
            finally
            {
                foreach (Attachment a in attachmentsToBeDisposed)
                {
                    a.Dispose();
                }
            }
        }

        public void ShowOutlookInbox()
        {
            OutlookExplorerActivateHelper(OlDefaultFolders.olFolderInbox);
        }

        public void ShowOutlookTasks()
        {
            OutlookExplorerActivateHelper(OlDefaultFolders.olFolderTasks);
        }

        public void ShowOutlookContacts()
        {
            OutlookExplorerActivateHelper(OlDefaultFolders.olFolderContacts);
        }

        public void ShowOutlookCalendar()
        {
            OutlookExplorerActivateHelper(OlDefaultFolders.olFolderCalendar);
        }

        public static void DisplayItem([CanBeNull] IWin32Window owner, [NotNull]Item outlookItem, DateTime? occurrenceDate)
        {
            // The occurrence dialog is offered only for a recurring appointment when a date is
            // supplied. Every other case opens the item directly.
            bool promptUserToSelectingOccurrence = (
                occurrenceDate != null
                && outlookItem is AppointmentItem
                && outlookItem.IsRecurring);

            if (!promptUserToSelectingOccurrence)
            {
                outlookItem.Display(false);
                return;
            }

            using (OpenRecurringOutlookItemForm form = new OpenRecurringOutlookItemForm { Item = outlookItem })
            {
                if (form.ShowDialog(owner) == DialogResult.OK)
                {
                    switch (form.Choice)
                    {
                        case OpenRecurringOutlookItemForm.OpenRecurringOutlookItemChoice.Occurrence:
                            using (Item item = GetOccurrence(outlookItem, (DateTime)occurrenceDate))
                            {
                                if (null == item)
                                {
                                    // GetOccurrence returns null when no occurrence falls on that
                                    // date, and the user is then asked whether to open the whole
                                    // series.
                                    PromptOpenSeries(owner, outlookItem);
                                    return;
                                }
                                item.Display(false);
                            }
                            break;
                        // Any choice other than Occurrence opens the series. A cancelled dialog
                        // opens nothing.
                        default:
                            outlookItem.Display(false);
                            break;
                    }
                }
            }
        }

        [CanBeNull]
        private static Item GetOccurrence([NotNull]Item item, DateTime occurrenceDate)
        {
            using (RecurrencePattern recurrencePattern = item.GetRecurrencePattern())
            {
                if (null == recurrencePattern)
                {
                    return null;

                }
                try
                {
                    return recurrencePattern.GetOccurrence(occurrenceDate);
                }
                // Catch this particular error due to a known bug in Outlook.
                catch (OutlookComWrapperException e)
                {
                    // Only the generic "operation failed" COM error (E_FAIL) from GetOccurrence is
                    // treated as "no occurrence" and logged. Every other failure is rethrown.
                    if (e.InnerException is TargetInvocationException 
                        && e.InnerException.InnerException is COMException 
                        && e.ErrorCode == -2147467259 /* Operation failed */)
                    {
                        Logger.Info(e);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            return null;
        }

        private static void PromptOpenSeries([CanBeNull] IWin32Window owner, [NotNull]Item item)
        {
            if( DialogResult.Yes == MessageBox.Show(
                owner,
                OfficeStrings.OutlookManager_OccurrenceNotFound,
                BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1))
            {
                item.Display(false);
            }
        }

        private void OutlookExplorerActivateHelper(OlDefaultFolders folder)
        {
            if (!IsInitialized)
            {
                throw new OutlookComWrapperException(OutlookComWrapperException.LastExceptionThrown, true);
            }
            // With no active explorer window, the folder is opened in a new window instead.
            Explorer explorer = ApplicationInstance.ActiveExplorer();
            using (MAPIFolder mapiFolder = MapiNamespace.GetDefaultFolder(folder))
            {
                if (explorer != null)
                {
                    using (explorer)
                    {
                        // Assigns the folder and then disposes the value of that assignment, which
                        // is mapiFolder itself, so the same folder may be released again by the
                        // outer using.
                        using (MAPIFolder currentFolder = explorer.CurrentFolder = mapiFolder)
                        {
                            explorer.Activate();
                        }
                    }
                }
                else
                {
                    mapiFolder.Display();
                }
            }
        }

        private object CreateOutlookItem(OlItemType itemType)
        {
            return ApplicationInstance.CreateItem(itemType);
        }

        internal AppointmentItem CreateAppointmentItem()
        {
            return CreateOutlookItem(OlItemType.olAppointmentItem) as AppointmentItem;
        }

        internal MailItem CreateMailItem()
        {
            return CreateOutlookItem(OlItemType.olMailItem) as MailItem;
        }

        internal ContactItem CreateContactItem()
        {
            return CreateOutlookItem(OlItemType.olContactItem) as ContactItem;
        }

        internal TaskItem CreateTaskItem()
        {
            return CreateOutlookItem(OlItemType.olTaskItem) as TaskItem;
        }
    }
}
