/*
 * Starts the desktop application inside the composite UI framework. Start reads the command-line
 * switches and can bring an already running copy to the front instead of starting a new one.
 * Outside the virtual office it can also hand over to a setup program from the network
 * installation folder. Otherwise LaunchApplication sets up services, shows an optional splash form
 * and runs the main form's message loop until it closes. The constructor stores the arguments and
 * shell setup in static fields, which the static helpers read later, so it must run before Start.
 * Thread exceptions, unhandled exceptions and startup failures all go to OnExceptionThrown, which
 * chooses a dialog for each kind of exception and usually exits the application.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Log;
using TelveTro.Common.CSConnectMui;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Export;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Portlets;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Practice.Presentation;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Properties;
using Microsoft.Practices.CompositeUI.Services;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.WinForms;
using Microsoft.Practices.ObjectBuilder;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Presentation.Main;
using CyvaVio.Authenticator.Desktop;
using TelveTro.Practice.Presentation.Main.ToolActions;
using TelveTro.Common.Shell;
using Logger = TelveTro.Common.Log.Logger;

namespace TelveTro.Practice
{
    /// <summary>
    /// The application object that the framework runs. Its custom behaviour is in the overridden
    /// builder strategies, the replaced module loader and the Start override, while the static
    /// members hold startup and crash-handling state for the whole process.
    /// </summary>
    public sealed class PracticeStart : CabApplication<WorkItem>
    {
        /// <summary>
        /// Raised when the application is about to launch.
        /// </summary>
        public event EventHandler<DataEventArgs<WorkItem>> PreApplicationLaunch;

        /// <summary>
        /// Raised after the application has exited.  Useful for cleanup.
        /// </summary>
        public event EventHandler PostApplicationLaunch;
        /// <summary>
        /// This show command is passed to ShowWindowAsync so that the other instance's main window
        /// is restored to its normal state before it is brought to the foreground.
        /// </summary>
        const int WS_SHOWNORMAL = 1;

        /// <summary>
        /// The text is rebuilt on every read from the shell's title, the company name and the
        /// brand's customer service phone and email. It depends on _shellSetup having been set by
        /// the constructor.
        /// </summary>
        private static string ExceptionDialogUserText
        {
            get
            {
                return String.Format(Formatter.CurrentCulture, PracticeStrings.PracticeStart_ExceptionDialogUserEmailText, _shellSetup.ApplicationTitle, Application.CompanyName, BrandManager.GetString("CustomerServicePhone", Formatter.CurrentUICulture), BrandManager.GetString("CustomerServiceEmail", Formatter.CurrentUICulture));
            }
        }

        /// <summary>
        /// These fields are static because the static helpers (update check, exception handler,
        /// error dialog text) read them. Constructing a second instance would overwrite the values
        /// for the whole process.
        /// </summary>
        private static string[] _args;
        private static ApplicationShellSetupBase _shellSetup;


        /// <summary>
        /// Only stores the arguments and setup. Nothing else runs until the framework calls Start.
        /// </summary>
        public PracticeStart(string[] args, ApplicationShellSetupBase setup)
        {
            _args = args;
            _shellSetup = setup;
        }


        /// <summary>
        /// Adds three strategies to the Initialization stage, so the object builder applies them to
        /// every object it creates for this application.
        /// </summary>
        protected override void AddBuilderStrategies(Builder builder)
        {
            builder.Strategies.AddNew<WinFormServiceStrategy>(BuilderStage.Initialization);
            builder.Strategies.AddNew<ControlActivationStrategy>(BuilderStage.Initialization);
            builder.Strategies.AddNew<ControlSmartPartStrategy>(BuilderStage.Initialization);
        }

        /// <summary>
        /// The default module loader must already be registered by base.AddServices so that it can
        /// be removed. Removing it first means ModuleNoLoaderService is the only service registered
        /// under IModuleLoaderService.
        /// </summary>
        protected override void AddServices()
        {
            base.AddServices();
            RootWorkItem.Services.Remove<IModuleLoaderService>();
            RootWorkItem.Services.AddNew(typeof(ModuleNoLoaderService), typeof(IModuleLoaderService));
        }

        /// <summary>
        /// The steps run in order: MUICache repair, exception hook and logs, glossary and date-name
        /// hooks, argument parsing, then one of three outcomes: focus the other instance, hand over
        /// to the updater, or launch.
        /// </summary>
        protected override void Start()
        {
            // Ensure there is a valid entry in MUICache for this application by removing any existing empty entry
            ReplaceEmptyMUICacheEntry();

            try
            {
                // The thread-exception hook is registered before anything else in the try block,
                // so UI-thread exceptions raised later in the session reach the same handler as
                // exceptions caught here.
                Application.ThreadException += HandleThreadExceptions;
                InitializeLogs();

                // The glossary loads custom terms lazily through this delegate, so no data service
                // is needed yet at this point.
                GlossaryTerms.Instance.DataLoadingDelegate = LoadCustomTerms;

                DateRangeCalculatorBase.DisplayNameOverride =
                    calculator => calculator.GetDisplayName(Formatter.CurrentUICulture, GlossaryTerms.Instance);

                Logger.Info(_shellSetup.ApplicationTitle + " Started");

                Boolean recycle = false;

                // The first help switch shows usage and returns at once, even if /recycle came
                // earlier. For example, "/recycle /?" only shows the usage box. Matching is
                // case-insensitive, and unknown arguments are ignored.
                foreach (string arg in _args)
                {
                    if (String.Equals(arg, "/help", StringComparison.OrdinalIgnoreCase) ||
                        String.Equals(arg, "-help", StringComparison.OrdinalIgnoreCase) ||
                        String.Equals(arg, "-?", StringComparison.OrdinalIgnoreCase) ||
                        String.Equals(arg, "/?", StringComparison.OrdinalIgnoreCase))
                    {
                        MessageBox.Show(String.Format(Formatter.CurrentCulture, MainStrings.PracticeStart_UsageMessage, Path.GetFileName(Application.ExecutablePath), _shellSetup.ApplicationTitle), _shellSetup.ApplicationTitle);
                        return;
                    }
                    if (StringOrdinal.EqualsIgnoreCase(arg, "/recycle"))
                    {
                        recycle = true;
                    }
                }

                Process otherInstance = null;

                // Without /recycle there is no search for another instance, so several copies can
                // run at the same time.
                if (recycle)
                {
                    otherInstance = RunningInstance();
                }

                if (otherInstance == null)
                {
                    // The virtual office skips the update check. Otherwise a true result means the
                    // setup program was started, and this process ends without launching. A false
                    // result (no update, update declined, or check failed) launches the current
                    // version.
                    if (ZenlelixEnvironment.ZenlelixVirtualOffice || !ApplyUpdates())
                    {
                        CopyCspExportForVirtualOfficeUsers();
                        LaunchApplication(RootWorkItem);
                    }
                }
                else
                {
                    // The other instance is brought forward and this process returns without
                    // launching anything.
                    HandleRunningInstance(otherInstance);
                }
            }
            catch (Exception e)
            {
                // Startup failures, including the NotSupportedException from SetupServices, go to
                // the same handler as runtime exceptions, which normally shows a dialog and exits.
                OnExceptionThrown(e);
            }
        }

        /// <summary>
        /// Mitigates the effects of security hotfixes if they encrypt empty MUICache entries.
        /// Nothing works without a valid entry for an application caption to display in the Windows 10 taskbar.
        /// </summary>
        static void ReplaceEmptyMUICacheEntry()
        {
            // Any failure here is only logged as a warning, so a registry problem never stops
            // startup.
            try
            {
                string name = Application.ExecutablePath;

                string value = null;

                // The key is opened read-only first, and write access is requested only when an
                // entry actually has to be deleted.
                using (RegistryKey keyCache = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\ShellNoRoam\MUICache"))
                {
                    if (keyCache != null)
                    {
                        value = keyCache.GetValue(name) as string;
                    }
                }

                // Only a value that is present and empty or all whitespace is deleted. A missing
                // value (null) or a value that is not a string is left alone.
                if (value != null && value.Trim().Length == 0)
                {
                    Logger.Info("Deleting empty entry from MUICache for \"" + name + "\"");

                    using (RegistryKey keyCache = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\ShellNoRoam\MUICache", true))
                    {
                        if (keyCache != null)
                        {
                            // Passing false means no exception if the value has disappeared
                            // between the read and the delete.
                            keyCache.DeleteValue(name, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Warning(new Exception("Failed to clear MUICache.", ex));
            }
        }

        /// <summary>
        /// When users in a virtual office environment start the application locally,
        /// copy down the common export file for their use.
        /// </summary>
        static void CopyCspExportForVirtualOfficeUsers()
        {
            // Nothing happens unless the environment reports a virtual office.
            if (ZenlelixEnvironment.ZenlelixVirtualOffice)
            {
                FileInfo networkExport = new FileInfo(Path.Combine(AppConfigFile.NetworkInstallationFolder, @"Conversion\CSPExport.mde"));
                FileInfo networkExportVersion = new FileInfo(networkExport.FullName + ".version");
                FileInfo localExport = new FileInfo(Path.Combine(AppConfigFile.AppDataPath, "CSPExport.mde"));
                FileInfo localExportVersion = new FileInfo(localExport.FullName + ".version");

                // Both the export file and its ".version" companion must exist on the network,
                // otherwise nothing is copied.
                if (networkExport.Exists && networkExportVersion.Exists)
                {
                    // This skips the copy when the local paths resolve to the same files as the
                    // network paths, which would otherwise copy a file onto itself.
                    if (!String.Equals(networkExport.FullName, localExport.FullName, StringComparison.OrdinalIgnoreCase) &&
                        !String.Equals(networkExportVersion.FullName, localExportVersion.FullName, StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the process that obtains the lock copies. If another process holds
                        // it, the copy is skipped and the existing local files stay in use.
                        using (var exportFileLock = new LockFile(localExport.FullName))
                        {
                            if (exportFileLock.TryObtainLock())
                            {
                                // Freshness is decided by the last-write time of the version
                                // files, not their content. Because the export is copied before
                                // its version file, an interrupted copy leaves the old or missing
                                // version stamp, and the next start copies again.
                                if (!localExportVersion.Exists || !localExport.Exists || localExportVersion.LastWriteTime != networkExportVersion.LastWriteTime)
                                {
                                    CopyOverwriteAndResetAttributes(networkExport, localExport);
                                    CopyOverwriteAndResetAttributes(networkExportVersion, localExportVersion);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any existing destination is set to Normal first, because CopyTo with overwrite fails on
        /// a read-only target. After the copy the attributes are reset again, since the new file
        /// takes its attributes from the source.
        /// </summary>
        private static void CopyOverwriteAndResetAttributes(FileInfo sourceInfo, FileSystemInfo destinationInfo)
        {
            if (destinationInfo.Exists)
            {
                destinationInfo.Attributes = FileAttributes.Normal;
            }
            sourceInfo.CopyTo(destinationInfo.FullName, overwrite: true);
            // In case sourceInfo.Attributes weren't Normal
            destinationInfo.Attributes = FileAttributes.Normal;
        }

        /// <summary>
        /// Returns true only when the setup program was actually started, which tells Start not to
        /// launch the application.
        /// </summary>
        static bool ApplyUpdates()
        {
            // Check auto update configuration to see if we should update.
            // If something goes wrong, just launch the app and carry on.
            try
            {
                string path = AppConfigFile.NetworkInstallationFolder;

                // If path is not gettable, just launch.
                if (!Directory.Exists(path)) 
                { 
                    return false; 
                }

                FileInfo updateFile = new FileInfo(Path.Combine(path, "Version.dat"));

                // If the folder exists but Version.dat is missing, the exception is thrown on
                // purpose so the catch block shows the auto-update failure message before
                // launching.
                if (!updateFile.Exists)
                {
                    throw new FileNotFoundException("Update file missing.", updateFile.FullName);
                }

                Version applicationVersion = new Version(Application.ProductVersion);
                Version serverVersion;

                using (StreamReader sr = updateFile.OpenText())
                {
                    string serverVersionString = sr.ReadLine();
                    // Only the first line of Version.dat is used. If that line is empty or
                    // malformed, the Version constructor throws and the catch block handles it.
                    sr.Close();

                    // For development, we don't want auto-updates in debug mode
                    if (serverVersionString == "PRETEND_VERSION_MATCHES_FOR_DEVELOPMENT")
                    {
                        // Treating the versions as equal here means no update prompt is shown.
                        serverVersion = applicationVersion;
                    }
                    else
                    {
                        serverVersion = new Version(serverVersionString);
                    }
                }

                if (serverVersion.CompareTo(applicationVersion) != 0)
                {
                    string fileName = Path.Combine(path, @"DESKTOP\Setup.exe");
                    FileInfo fi = new FileInfo(fileName);

                    if (!fi.Exists)
                    {
                        throw new FileNotFoundException("Update file missing.", fi.FullName);
                    }

                    string updateExistsPromptText = PracticeStrings.PracticeStart_ApplyUpdatesNowPrompt;

                    // If the user answers No, the method returns false and the current version
                    // launches.
                    if (MessageBox.Show(updateExistsPromptText, _shellSetup.ApplicationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        // If Process.Start returns null (no new process was started), the method
                        // falls through to false and the current version launches.
                        if (Process.Start(fi.FullName, "/AUTOUPDATE=YES") != null)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                // Every failure, including the deliberate FileNotFoundExceptions, shows the
                // failure message with the exception text and then returns false, so the
                // application still starts.
                string failToApplyUpdateText = PracticeStrings.PracticeStart_AutoUpdateFailedErrorPrompt;

                MessageBox.Show(failToApplyUpdateText + Environment.NewLine + ex.Message, _shellSetup.ApplicationTitle);

                return false;
            }
        }

        /// <summary>
        /// Pre-launch event, services, optional splash, temporary folder, main form and message
        /// loop, sign-out handling, then the post-launch event. An exception stops the sequence and
        /// skips PostApplicationLaunch.
        /// </summary>
        private void LaunchApplication(WorkItem rootWorkItem)
        {
            if (PreApplicationLaunch != null)
            {
                PreApplicationLaunch(this, new DataEventArgs<WorkItem>(rootWorkItem));
            }

            Cursor.Current = Cursors.AppStarting;

            // This must run before MainApp is created, because it sets up the security service,
            // the import tool and the connect layer.
            SetupServices();

            Form splashWindow = null;

            // No splash is shown in terminal server sessions. SplashForm must be a type with a
            // public parameterless constructor that derives from Form, otherwise the cast gives
            // null and no splash appears. Any exception is only logged.
            if ((!SystemInformation.TerminalServerSession) && _shellSetup.SplashForm != null)
            {
                try
                {
                    splashWindow = Activator.CreateInstance(_shellSetup.SplashForm) as Form;

                    if (splashWindow != null)
                    {
                        splashWindow.Show();
                        splashWindow.Refresh();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Warning("Received exception displaying splash window:" + ex);
                }
            }

            // The temporary folder stays alive for the whole message loop and is disposed when the
            // main form's session ends. Its monitoring handler is attached to and detached from
            // Application.Idle through the callback.
            using (var tempFolder = TemporaryFolder.Instance)
            {
                tempFolder.Initialize(
                    monitorFolderEventHandler: false,
                    addOrRemoveMonitoringHandlerAction: (monitorFolderEventHandler, subscribe) =>
                    {
                        if (subscribe)
                        {
                            Application.Idle += monitorFolderEventHandler;
                        }
                        else
                        {
                            Application.Idle -= monitorFolderEventHandler;
                        }
                    });
                using (MainApp mainApp = new MainApp())
                {
                    // Disposable.Synchronizer needs a form that has a window handle. If the handle
                    // does not exist yet, the assignment waits for the HandleCreated event.
                    if (mainApp.IsHandleCreated)
                    {
                        Disposable.Synchronizer = mainApp;
                    }
                    else
                    {
                        mainApp.HandleCreated += new EventHandler(app_HandleCreated);
                    }
                    mainApp.ConfigurePracticeMainAppToWorkWithCommonShellBaseClass();

                    // OldStart receives the splash form. If it returns false, the user is logged
                    // out silently and no message loop runs.
                    if (mainApp.OldStart(splashWindow))
                    {
                        ApplicationContext context = new ApplicationContext(mainApp);
                        Cursor.Current = Cursors.Default;

                        // This blocks until the main form closes or the context exits. The
                        // synchronizer is cleared afterwards, because the form it refers to is
                        // about to be disposed.
                        Application.Run(context);

                        Disposable.Synchronizer = null;
                    }
                    else
                    {
                        Configure.LogoutSilently();
                    }

                    // Runs after both outcomes, whether the loop ran or startup was refused, and
                    // before MainApp is disposed.
                    CurrentUserWantsSignOutUponExit(rootWorkItem);
                }
            }
            // This is raised only after MainApp and the temporary folder have been disposed.
            if (PostApplicationLaunch != null)
            {
                PostApplicationLaunch(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This acts only if the user chose to sign out on exit. Every exception is swallowed so
        /// that exiting never fails here.
        /// </summary>
        static void CurrentUserWantsSignOutUponExit(WorkItem rootWorkItem)
        {
            try
            {
                var userPreferences = UserPreferences.Instance;
                if (userPreferences.AutomaticallySignOutUponExit)
                {
                    // The local session and the server session are logged out only when a current
                    // authorization exists.
                    var authorization = ServiceManager.TryGetCurrentAuthorization;
                    if (authorization != null)
                    {
                        Configure.LogoutSilently();
                        ServiceManager.CurrentSecurityService.Logout(authorization.AuthorizationString);

                    }
                    // Preferences are reset only when the root work item has no child work items
                    // left.
                    if (rootWorkItem.WorkItems.Count == 0)
                    {
                        userPreferences.Reset();
                    }
                }
            }
            catch (Exception)
            {
                // It's ok for this processing to fail.
            }
            finally
            {
                // The data service is cleared on every path, even when automatic sign-out is off.
                ServiceManager.CurrentDataService = null;
            }
        }

        /// <summary>
        /// A one-time handler: it unsubscribes itself and then sets the form as the synchronizer
        /// once its handle exists.
        /// </summary>
        private static void app_HandleCreated(object sender, EventArgs e)
        {
            MainApp mainApp = (MainApp)sender;
            mainApp.HandleCreated -= app_HandleCreated;
            Disposable.Synchronizer = mainApp;
        }

        /// <summary>
        /// Glossary loader. With no data service it returns an empty term set from TermEntity,
        /// otherwise the "Term" data from the current data service.
        /// </summary>
        static DataSet LoadCustomTerms()
        {
            if (ServiceManager.IsCurrentDataServiceNull())
            {
                return TermEntity.Instance.GetEmpty();
            }
            else
            {
                var termsDataSet = ServiceManager.CurrentDataService.Get("Term");

                return termsDataSet;
            }
        }

        /// <summary>
        /// Returns the first other process with the same process name and the same executable path,
        /// or null. A copy running from a different folder does not count as the same instance.
        /// </summary>
        static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(current.ProcessName);

            //Loop through the running processes in with the same name 
            foreach (Process process in processes)
            {
                //Ignore the current process 
                if (process.Id != current.Id &&
                        process.MainModule != null &&
                        current.MainModule != null   &&
                        process.MainModule.FileName == current.MainModule.FileName )
                {
                    return process;
                }
            }
            return null;
        }

        /// <summary>
        /// The window is restored first, then activated. If the other instance has no main window
        /// yet, its handle is zero.
        /// </summary>
        static void HandleRunningInstance(Process instance)
        {
            NativeMethods.ShowWindowAsync(instance.MainWindowHandle, WS_SHOWNORMAL);
            NativeMethods.SetForegroundWindow(instance.MainWindowHandle);
        }

        /// <summary>
        /// This smart client architect SCSF event gets fired when a
        /// 1) CabApplication<TWorkItem>.UnExpectedException is thrown,
        /// 2) CabApplication<TWorkItem>.UnExpectedExceptionThrown,
        /// 3) WorkItem.ControllerExceptionHandler is thrown,
        /// 4) via WorkItem.RaiseEventByNameNoRetry when EventBrokerService.FireEvent(hard, soft) is raised without a handler for it
        /// </summary>
        /// <param name="e"></param>
        public override void OnUnhandledException(Object sender, UnhandledExceptionEventArgs e)
        {
            // A null argument is ignored. An ExceptionObject that is not an Exception becomes
            // null, and OnExceptionThrown then returns without doing anything.
            if (e != null)
            {
                OnExceptionThrown(e.ExceptionObject as Exception);
            }
        }

        /// <summary>
        /// A public way in for code that already holds an exception. It is handled the same way as
        /// framework-reported exceptions.
        /// </summary>
        public void OnUnhandledExceptions(Exception ex)
        {
            if (ex != null)
            {
                OnExceptionThrown(ex);
            }
        }

        /// <summary>
        /// A bug in the Microsoft code requires this one giant handler.
        /// The handler on the "RootWorkItem.WorkItems.State.Terminating" event calls now obsolete "UnexpectedException" method
        /// but it does complete processing before control comes back.
        /// </summary>
        private static void HandleThreadExceptions(Object sender, ThreadExceptionEventArgs e)
        {
            if (e != null)
            {
                OnExceptionThrown(e.Exception);
            }
        }

        /// <summary>
        /// Executes the action on a Windows Forms UI thread and returns immidiately. May also fall back to running on the calling thread.
        /// </summary>
        static void TryToExecuteOnUIThread(MethodInvoker action)
        {
            // The action is invoked through the first open form and the loop returns right away,
            // so the action runs only once. Invoke waits until the action has finished on that
            // form's thread. With no open forms, the action runs on the calling thread.
            foreach (Form form in Application.OpenForms)
            {
                // We could use BeginInvoke, but there is always a risk that the UI thread has died and noone is churing through the message queue by then.
                form.Invoke(action);

                return;
            }
            // fall back - we have no UI
            action();
        }

        /// <summary>
        /// The order of the checks matters: licensing, requirement, database, input file, ignorable
        /// exceptions, invalid user (found anywhere in the inner chain), configuration (inner
        /// chain), then the generic log-and-report path. The database and input-file cases and the
        /// ignorable ones leave the application running, while the others exit.
        /// </summary>
        private static void OnExceptionThrown(Exception ex)
        {
            if (ex == null)
            {
                return;
            }

            // A licensing failure exits without a log entry or a dialog.
            if (ex is LicensingException)
            {
                //Things are broken (on purpose), let it go
                KillApplication();
                return;
            }

            CultureInfo uiCultureInfo = Formatter.CurrentUICulture;

            string productName = BrandManager.GetProductName(uiCultureInfo);

            // A missing requirement is logged as a warning, not an error, then shown with the
            // product name, and the application exits.
            if (ex is RequirementException)
            {
                Logger.Warning(ex);

                MessageBox.Show(String.Format(Formatter.CurrentCulture, PracticeStrings.PracticeStart_MissingRequirementClosingPrompt, ex.Message, Environment.NewLine, productName), productName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                KillApplication();
            }
            else if (ex is DatabaseFileIntegrityException)
            {
                // Only the integrity errors are shown, and the application keeps running.
                DatabaseChecker.ShowErrors(null, (DatabaseFileIntegrityException)ex);
            }
            else if (ex is IncompleteInputFileArgumentException)
            {
                // Only the message is shown, and the application keeps running.
                MessageBox.Show(ex.Message, productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (MainApp.IgnoreActiveReportsException(ex) || ex is ThreadAbortException || ex is CSDialogDisposedException)
            {
                // Ignore thread abort exception and don't exit application because it is expected to be activated on closing reports.
            }
            else if (FindFirstExceptionOfType<InvalidUserException>(ex) != null)
            {
                // Shows/supports localized dialog
                TryToExecuteOnUIThread(HandleInvalidUserException);
            }
            else
            {
                // The inner chain is searched, so a ConfigurationException wrapped inside another
                // exception still gets the tailored message.
                ConfigurationException configurationException = FindFirstExceptionOfType<ConfigurationException>(ex);
                if (configurationException != null)
                {
                    TryToExecuteOnUIThread(
                        delegate
                        {
                            DisplayConfigurationException(configurationException);
                        });

                    // Because Invoke waits, the dialog has already been closed when the exit is
                    // requested.
                    KillApplication();
                }
                // MultipleThreadException may cause stack overflow.
                // So may other list based exceptions (BaseSchemaException, AggregateException/MultipleDataException)
                // where the exception under test is the hidden exception.
                else
                {
                    // A MultipleThreadException skips this logging block but still gets the error
                    // dialog and the exit below.
                    if (!(ex is MultipleThreadException))
                    {
                        try
                        {
                            try
                            {
                                // Each diagnostic value is read in its own try block, so one
                                // failure does not lose the others. They are attached to the error
                                // entry logged below.
                                Logger.SetExtendedProperty("CrashHandlerStackTrace", new StackTrace().ToString());
                            }
                            catch { }
                            try
                            {
                                Logger.SetExtendedProperty("GDIHandles", NativeMethods.GdiGuiResources().ToString(CultureInfo.InvariantCulture));
                            }
                            catch { }
                            try
                            {
                                Logger.SetExtendedProperty("UserHandles", NativeMethods.UserGuiResources().ToString(CultureInfo.InvariantCulture));
                            }
                            catch { }
                            try
                            {
                                Process currentProcess = Process.GetCurrentProcess();
                                Logger.SetExtendedProperty("PrivateMemorySize", currentProcess.PrivateMemorySize64.ToString(CultureInfo.InvariantCulture));
                                Logger.SetExtendedProperty("VirtualMemorySize", currentProcess.VirtualMemorySize64.ToString(CultureInfo.InvariantCulture));
                                Logger.SetExtendedProperty("PeakVirtualMemorySize", currentProcess.PeakVirtualMemorySize64.ToString(CultureInfo.InvariantCulture));
                                Logger.SetExtendedProperty("WorkingSet", currentProcess.WorkingSet64.ToString(CultureInfo.InvariantCulture));
                                Logger.SetExtendedProperty("PeakWorkingSet", currentProcess.PeakWorkingSet64.ToString(CultureInfo.InvariantCulture));
                            }
                            catch { }
                            // For an event topic failure, each inner exception is logged followed
                            // by a blank line, and then the outer exception, all as one error
                            // entry.
                            var eec = ex as EventTopicException;
                            if (eec != null)
                            {
                                StringBuilder all = new StringBuilder();

                                foreach(var tex in eec.Exceptions)
                                {
                                    all.AppendLine(tex.ToString());
                                    all.AppendLine();
                                }
                                all.AppendLine(ex.ToString());

                                Logger.Error(all.ToString());
                            }
                            else
                            {
                                Logger.Error(ex);
                            }
                        }
                        catch (Exception)
                        {
                            // It's ok to fail to log an error - don't want exceptions to stop us from displaying dialog.
                        }
                        finally
                        {
                            // The extended properties are removed on every path so that later log
                            // entries do not carry crash diagnostics.
                            Logger.RemoveExtendedProperty("CrashHandlerStackTrace");
                            Logger.RemoveExtendedProperty("UserHandles");
                            Logger.RemoveExtendedProperty("GDIHandles");
                            Logger.RemoveExtendedProperty("PrivateMemorySize");
                            Logger.RemoveExtendedProperty("VirtualMemorySize");
                            Logger.RemoveExtendedProperty("PeakVirtualMemorySize");
                            Logger.RemoveExtendedProperty("WorkingSet");
                            Logger.RemoveExtendedProperty("PeakWorkingSet");
                        }
                    }

                    // The finally block below makes sure every exception that reaches the generic
                    // path ends with an exit request, even if the dialog fails.
                    try
                    {
                        // The subject falls back to the plain text when the license cannot be read
                        // or is null. Otherwise it names the firm's id and name.
                        string subject = PracticeStrings.PracticeStart_LogFileEmailSubject;
                        try
                        {
                            PracticeLicenseData licenseData = (PracticeLicenseData)PracticeLicenseService.LicenseServiceInstance.GetLicense();
                            if (licenseData != null)
                            {
                                subject = String.Format(Formatter.CurrentCulture, PracticeStrings.PracticeStart_LogFileEmailSubjectWithFirm, licenseData.FirmId, licenseData.FirmName);
                            }
                        }
                        catch { }
                        // If Logger.FormatException throws, the dialog shows the default details
                        // text instead.
                        string errorMessageDetails = PracticeStrings.PracticeStart_DefaultErrorMessageDetails;
                        try
                        {
                            errorMessageDetails = TelveTro.Common.Log.Logger.FormatException(ex, null);
                        }
                        catch { }
                        try
                        {
                            // The email button sends the log files through Outlook to the shell's
                            // log-file address. Outlook COM failures are shown in their own form,
                            // and the error dialog stays open.
                            using (ErrorDialog dlg = new ErrorDialog(errorMessageDetails, _shellSetup.LogFileEmail, _shellSetup.LogFileEmail, subject, ExceptionDialogUserText, true))
                            {
                                dlg.EmailClick += delegate(Object sender, EventArgs args)
                                {
                                    try
                                    {
                                        OutlookManager.EmailLogFiles(dlg.Handle, _shellSetup.LogFileEmail, _shellSetup.LogFileEmail, subject, ExceptionDialogUserText);
                                    }
                                    catch (OutlookComWrapperException comEx)
                                    {
                                        OutlookErrorForm.Show(null, comEx);
                                    }
                                };
                                dlg.ShowDialog();
                            }
                        }
                        catch
                        {
                            // If the error dialog itself cannot be shown, a plain message box with
                            // the details takes its place.
                            MessageBox.Show(errorMessageDetails);
                        }
                    }
                    finally
                    {
                        //Boom!
                        KillApplication();
                    }
                }
            }
        }

        /// <summary>
        /// Three known configuration entries get a tailored "program will close" message with the
        /// product name and the configured value. Any other entry shows the exception's own
        /// message.
        /// </summary>
        private static void DisplayConfigurationException(ConfigurationException configurationException)
        {
            CultureInfo uiCultureInfo = Formatter.CurrentUICulture;

            string productName = BrandManager.GetProductName(uiCultureInfo);
            string messageText = configurationException.Message;
            string configValue = configurationException.ConfigurationEntryValue;

            switch (configurationException.ConfigurationEntry)
            {
                case "NetworkInstallationFolder":

                    messageText = String.Format(Formatter.CurrentCulture, TelveTro.Practice.Resources.Strings.ConnectionManager_Program_Will_Close_Shared_Files_Not_Found, productName, configValue);

                    break;

                case "AppDataPath":

                    messageText = String.Format(Formatter.CurrentCulture, TelveTro.Practice.Resources.Strings.ConnectionManager_Program_Will_Close_App_Data_Path_Not_Found, productName, configValue);

                    break;

                case "DataSourceFileName":

                    string fileName = configurationException.DataSourceFileName;

                    // A blank data source file name is shown as "DataSource.xml".
                    if (String.IsNullOrWhiteSpace(fileName)) { fileName = "DataSource.xml"; }

                    messageText = String.Format(Formatter.CurrentCulture, TelveTro.Practice.Resources.Strings.ConnectionManager_Program_Will_Close_Data_Source_File_Not_Found, productName, configValue, fileName);

                    break;
            }

            MessageBox.Show(messageText, productName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


        /// <summary>
        /// Runs on the UI thread through TryToExecuteOnUIThread. Failure to read the license is
        /// ignored. If UsersAllowed is nonzero, the single-license prompt with the sales phone
        /// number is shown; with zero or no license, the generic invalid-user prompt is shown. The
        /// application then exits.
        /// </summary>
        private static void HandleInvalidUserException()
        {
            PracticeLicenseData license = null;

            try
            {
                license = (PracticeLicenseData)PracticeLicenseService.LicenseServiceInstance.GetLicense();
            }
            catch
            {
            }

            if (license != null && license.UsersAllowed != 0)
            {
                MessageBox.Show(String.Format(Formatter.CurrentCulture, PracticeStrings.PracticeStart_InvalidUserSingleLicensePrompt, BrandManager.GetString("SalesRepPhone", Formatter.CurrentUICulture)), MainStrings.PracticeStart_SingleUserLicense);
            }
            else
            {
                MessageBox.Show(PracticeStrings.PracticeStart_InvalidUserPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture));
            }

            KillApplication();
        }

        /// <summary>
        /// Walks the InnerException chain from the outermost exception inward and returns the first
        /// match, so the outermost one wins. Returns null when nothing matches. It does not look
        /// inside exceptions that hold lists of other exceptions.
        /// </summary>
        private static T FindFirstExceptionOfType<T>(Exception exception) where T : Exception
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                T t = current as T;
                if (t != null)
                {
                    return t;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Application.Exit closes the forms and ends the message loops, and then returns to the
        /// caller, so code after the call still runs.
        /// </summary>
        private static void KillApplication()
        {
            Application.Exit();
        }

        /// <summary>
        /// The trace switch sets the logging level. A text sink and an XML sink are added in the
        /// configured log folder, so each entry is written to both files.
        /// </summary>
        private static void InitializeLogs()
        {
            // The switch level comes from the configuration file under ZENLELIXLogSwitch.
            TraceSwitch logTraceSwitch = new TraceSwitch("ZENLELIXLogSwitch", "Switch in config file");

            Logger.RefreshSwitch(logTraceSwitch);

            //Add Log Files
            Logger.AddSink(new TextLogWriter(Path.Combine(AppConfigFile.LogPath, "log.txt")));
            Logger.AddSink(new XmlLogWriter(Path.Combine(AppConfigFile.LogPath, "log.xml")));
        }

        /// <summary>
        /// Only local mode is supported. If the web service setting is on, the method throws
        /// NotSupportedException, which reaches Start's handler, so the generic error dialog is
        /// shown and the application exits.
        /// </summary>
        private static void SetupServices()
        {
            bool useWebService = AppConfigFile.UseWebService;

            if (!useWebService)
            {
                //
                // the Client Web Service provides the following local dll services
                //

                ILicenseService licenseService = PracticeLicenseService.LicenseServiceInstance;

                ServiceManager.CurrentSecurityService = new TelveTro.PracticeSchema.Server.AsyncSecurityService();

                // The import tool is built with the license read at this point, so a license read
                // failure here stops the launch.
                ServiceManager.DisconnectedImportTool = new TelveTro.PracticeSchema.Server.AsyncDisconnectedImportTool((PracticeLicenseData)licenseService.GetLicense());
            }
            else
            {
                throw new NotSupportedException("Support for using a web service has been disabled.");
            }

            // A FileLoadException while starting the connect layer is logged and reported as a
            // suspected missing Visual C++ 2010 SP1 x86 redistributable. Other exceptions from
            // this call are not caught here.
            PracticeApplicationInformation info = new PracticeApplicationInformation();
            try
            {
                String language = Connect.Language;

                OutboundCSConnect.InitializeConnect(info, language);
            }
            catch (FileLoadException ex)
            {
                Logger.Error(ex);

                Requirements.QuitWithSuspectRequirement(
                    ex,
                    Requirements.Cpp2010ServicePack1Redistributablex86());
            }
        }
    }
}
