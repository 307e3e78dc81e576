/*
 * Sets up the main window each time a firm is opened, and holds the startup checks that this setup
 * runs at the end. HandleFirmOpened runs a fixed sequence. It initializes Outlook, does one-time
 * process setup behind a flag, resets caches, wires the contact sync monitor and the data sharing
 * and firm settings events, and finishes any pending shared-data encryption. It then rebuilds the
 * UI inside paired BeginUpdate/EndUpdate calls and triggers the startup window, bulletins,
 * background tasks and warning checks. A SecurityException raised during the sequence gets
 * authorization details from the old, new and data-service tokens added before it is rethrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.DataService;
using TelveTro.Common.Datasharing;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Portlets;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.Shell;
using TelveTro.Practice.Com;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Images;
using TelveTro.Practice.Infolets.ReportBased;
using TelveTro.Practice.Integration.Digita;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.Practice.Presentation.File;
using TelveTro.Practice.Presentation.Help;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;
using TelveTro.Practice.Presentation.View;
using TelveTro.Practice.Reports.DrillDown;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.SmartParts;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Presentation.Main
{
    public sealed partial class MainApp
        : MainForm, IToolBarsProvider
    {
        /// <summary>
        /// Runs on every firm open, not only the first, so each step must tolerate repeated calls;
        /// steps that must happen once are guarded by _firmOpenHandled, null checks or existence
        /// checks.
        /// </summary>
        private void HandleFirmOpened(
            string currentFirmName,
            AuthorizationToken authToken,
            AuthorizationToken oldAuthToken )
        {
            // Only SecurityException is caught here, and it is rethrown after adding diagnostic
            // data; every other exception leaves this method unchanged.
            try
            {
                //Setup OL for firm before anything else that might post OL start request.
                if (OutlookManager.IsOutlookInstalled)
                {
                    try
                    {
                        // An OutlookComWrapperException is only logged as a warning, so a failing
                        // Outlook setup does not stop the firm from opening; other exception types
                        // still propagate.
                        OutlookManager.Instance.Initialize();
                    }
                    catch (OutlookComWrapperException ex)
                    {
                        Logger.Warning(ex);
                    }
                }

                _screenContainerPanel.Refresh();

                // The flag is never reset in this code, so this block runs on the first firm open
                // only and the UserPreferencesChanged handler is attached once per process.
                if (_firmOpenHandled == false)
                {
                    _firmOpenHandled = true;

                    // it is very poorly placed here since the code is for the entire the process
                    CommonFormSettings.Default = new PracticeFormSettings();
                    UserPreferences.Instance.UserPreferencesChanged += UserPreferencesChanged;

                    // Setup CSR

                    InitializeCommonReportEngine();
                }

                // Cached list tables and the training date override are cleared before the new
                // firm's data is used; SetTrainingDateOverrideCheckedState is called after the
                // override is set to null so its menu state matches.
                ListFacade.Instance.ClearAllTables();
                TrainingDateOverride.Instance.Override = null;
                SetTrainingDateOverrideCheckedState();

                CurrentFirmName = currentFirmName;

                // The previous cursor is kept so it can be restored as the last step of the try
                // block, once every setup step has finished.
                Cursor previousCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;



                if (OutlookManager.IsOutlookInstalled)
                {
                    // The monitor is a shared instance, so it is re-pointed at this form, the
                    // current data service, Outlook manager and staff key on every firm open;
                    // LastSlowSyncUtc is reset to null before StartUp so no earlier firm's sync
                    // time carries over.
                    ContactSynchronizationMonitor.Instance.Parent = this;
                    ContactSynchronizationMonitor.Instance.DataService = ServiceManager.CurrentDataService;
                    ContactSynchronizationMonitor.Instance.OutlookManager = OutlookManager.Instance;
                    ContactSynchronizationMonitor.Instance.CurrentStaffKey = ServiceManager.CurrentAuthorization.StaffKey;
                    ContactSynchronizationMonitor.Instance.LastSlowSyncUtc = null;
                    ContactSynchronizationMonitor.Instance.StartUp();
                }


                // turn off UI refresh to speed the interface for subsequent calls to manipulate it
                _menuUltraToolbarsManager.BeginUpdate();
                // Paired with the EndUpdate calls further down, which end the two managers in the
                // reverse order they were begun.
                _mgrDocking.BeginUpdate();

                if (ServiceManager.IsDigita)
                {
                    // The Digita client context is set to the current staff id only when the
                    // Digita services are in use.
                    ServiceManager.DigitaServices.GetInstance<IDigitaClient>().SetContext(ServiceManager.CurrentDataService.Authorization.StaffId);
                }

                //
                // Setup Data Sharing
                //

                DatasharingLogic.InitializeApplication(() => ServiceManager.CurrentDataService);
                DatasharingService.EnabledChanged += DataSharingService_EnabledChanged;
                ContactSynchronizationSetupData.Saved += ContactSynchronizationSetupData_Saved;

                //
                // Setup Firm Settings Update and Data Warnings
                //

                FirmSettings.FirmSettingsChanged -= firmSettings_FirmSettingsChanged;
                // Removing the handler just before adding it keeps a single subscription from this
                // form however many times a firm is opened; Refresh then loads the settings for
                // the current data service.
                FirmSettings.FirmSettingsChanged += firmSettings_FirmSettingsChanged;
                FirmSettings.Refresh(ServiceManager.CurrentDataService);

                //
                // Complete any pending DataSharing encryption conversions
                //


                var mergedDatasharingPath = DatasharingLogicBase.Instance.DatasharingPath;
                // The encryption step is skipped entirely when the shared-data path is empty or
                // the folder does not exist.
                if (!string.IsNullOrEmpty(mergedDatasharingPath) && Directory.Exists(mergedDatasharingPath))
                {
                    if (DatasharingService.EncryptionBegin())
                    {
                        // Client ids come from the files directly in this subfolder whose names
                        // end in "$", with every dot, underscore and dollar sign stripped. For
                        // example, a file named "AB_12.DA$" yields the id "AB12DA".
                        var cisdata = Path.Combine(mergedDatasharingPath, "CISDATA");

                        // Encryption conversion runs only when the shared-data folder is set and
                        // present and EncryptionBegin reports work to do; EncryptionEnd is reached
                        // only on that path, and is posted after the conversions so that it runs
                        // once they have run.
                        var clients = (from fn in Directory.EnumerateFiles(cisdata)
                                       select Path.GetFileName(fn) into clientSternDatadataFileName
                                       where clientSternDatadataFileName.EndsWith("$", StringComparison.OrdinalIgnoreCase)
                                       select clientSternDatadataFileName.Replace(".", "")
                                                  .Replace("_", "")
                                                  .Replace("$", "")).ToArray();

                        // The count is used below as the divisor for progress, and the loop only
                        // runs when there is at least one client, so it is never zero there.
                        var clientCount = clients.Count();
                        if (clients.Any())
                        {
                            // The progress loop does not convert anything itself; each BeginInvoke
                            // queues a conversion onto this form's message loop, so the
                            // conversions run after the loop has posted them, in the same order.
                            ThreadTools.CallWithModalBusyIndicator(reportProgress =>
                            {
                                int clientNumber = 1;

                                foreach (var client in clients)
                                {
                                    var localClientId = client; // make the value local to the lambda expression below

                                    // Progress is computed with integer division. With 3 clients,
                                    // it reports 100/3 = 33, 200/3 = 66 and 300/3 = 100 as clients
                                    // 1 to 3 are queued.
                                    reportProgress((clientNumber * 100) / clientCount,
                                                   string.Format(Formatter.CurrentCulture, MainStrings.MainApp_Encrypt_Data_Sharing_Progress,
                                                                 GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Sterndata).Singular,
                                                                 clientNumber, clientCount, client));

                                    Thread.Sleep(1);

                                    this.BeginInvoke(new Action(() =>
                                    {
                                        // No second argument is passed to the conversion call
                                        // (null is used for each client).
                                        DatasharingService.EncryptionConvertClient(localClientId, null);
                                    }));

                                    clientNumber++;
                                }

                            }, null, this, initialDelay: 100);
                        }

                        this.BeginInvoke(new Action(() => DatasharingService.EncryptionEnd()));
                    }
                }



                CustomFieldviewManager.Instance.ActiveControlChanged += CustomFieldviewManager_ActiveControlChanged;
                UpdateText();
                UpdateCurrentLogin();

                PortletDataSourceProvider.ProviderInstance.DataService = ServiceManager.CurrentDataService;
                GlossaryTerms.Instance.Refresh(true);
                UserPreferences.Instance.Refresh();

                CommonServiceManager.Initialize(ActiveFilterManager.Instance);
                CommonServiceManager.Initialize(FilterControlFactory.Instance);
                CommonServiceManager.Initialize(UserPreferences.Instance);


                SetupLoggerInfo( currentFirmName );


                // Navigator
                LoadNavigatorSettings();

                // List Pane
                LoadListPaneSettings();

                // set the content of the explorer
                UpdateExplorerBar();

                // build whatever menu constructs are needed based on the current staff
                UpdateMenus();

                // get any navigation history items
                UpdateHistory();

                // this also managed the main menu existence / attachment
                UpdateCurrentScreen();



                // create a method handler for the events edit controls should listen too
                if (_controlEnter == null)
                {
                    // The handler is created only once, while _controlEnter is still null, and is
                    // then invoked once with this form as sender and empty event args.
                    _controlEnter = EditControl_Enter;
                    EditControl_Enter( this, EventArgs.Empty );
                }

                // Edit commands start disabled after the UI rebuild.
                DisableEditCommands();



                // Reports Menu
                Reports_HandleFirmOpened();

                // setup the toolbar to handle the "Add" navigation button

                UpdateMainToolBar();
                // The interaction Add button is set to whatever FindFirstEnabledAddButton returns
                // once the toolbar has been updated.
                UpdateInteractionAddButton( FindFirstEnabledAddButton() );

                RestoreLanguage();

                InitializeFormatCulture();

                // The small image of the ActionsSync tool is moved to _syncDropDownButton and
                // cleared on the tool. Because the tool's image is null afterwards, later firm
                // opens skip the move, so it happens once.
                ToolBase tool = _menuUltraToolbarsManager.Tools["ActionsSync"];
                if ( tool.SharedProps.AppearancesSmall.Appearance.Image != null )
                {
                    _syncDropDownButton.Appearance.Image = tool.SharedProps.AppearancesSmall.Appearance.Image;
                    tool.SharedProps.AppearancesSmall.Appearance.Image = null;
                }

                // turn on UI refresh now
                _mgrDocking.EndUpdate();
                _menuUltraToolbarsManager.EndUpdate();



                // Holding Shift while the firm opens skips the startup window. Otherwise it is
                // queued with BeginInvoke so it opens after this handler returns, with showMessage
                // false so no prompt appears when no window is available.
                if ( ModifierKeys != Keys.Shift )
                {
                    BeginInvoke( new Action<bool>( LoadStartupWindow ), false );
                }

                // Launch bulletins if this is a new build
                Version lastOpenedVersion = new Version(ClientSettings.Instance.LastOpenedVersion);
                Version productVersion = new Version(Application.ProductVersion);
                Version productBuild = new Version(productVersion.Major, productVersion.Minor, productVersion.Build);
                if (lastOpenedVersion < productBuild)
                {
                    ClientSettings.Instance.LastOpenedVersion = productBuild.ToString();
                    LaunchBulletins();
                }

                // The timers popup form is created only when none exists or the previous one was
                // disposed, and it is given the screen container panel.
                if (_timersForm == null || _timersForm.IsDisposed)
                {
                    _timersForm = new TimerPopupForm();
                    _timersForm.ScreenContainerPanel = _screenContainerPanel;
                }

                // Refresh time entry and timer data
                ActiveTimerManager.Instance.RefreshData();

                // Add any custom data cycle channels.
                AddFirmSpecificCopyDataChannels();

                // When this configuration key is true, the firm-specific background tasks are not
                // started. Instead a red status panel is shown, and double-clicking it starts the
                // tasks and removes the panel; the Exists check stops a second panel from being
                // added on a later firm open.
                if (AppConfigFile.GetKeyData("SkipFirmSpecificCronTasks", false))
                {
                    if (!this._statusBar.Panels.Exists("BackgroundDisabled"))
                    {
                        UltraStatusPanel panel = new UltraStatusPanel();
                        panel.Key = "BackgroundDisabled";
                        panel.Appearance.ForeColor = Color.Red;
                        panel.Text = "Background tasks disabled, double-click to enable.";
                        panel.SizingMode = PanelSizingMode.Spring;
                        PanelClickEventHandler panelDoubleClick = (sender, e) =>
                        {
                            // The status bar raises PanelDoubleClick for every panel, so the
                            // handler compares against the captured panel before acting.
                            if (e.Panel == panel)
                            {
                                AddFirmSpecificCronTasks();
                                _statusBar.Panels.Remove(panel);
                            }
                        };
                        this._statusBar.PanelDoubleClick += panelDoubleClick;
                        this._statusBar.Panels.Add(panel);
                    }
                }
                else
                {
                    AddFirmSpecificCronTasks();
                }

                if (OutlookManager.IsOutlookInstalled)
                {
                    //Check and perform auto sync if required
                    if (ContactSynchronizationMonitor.Instance.ContactSyncEnabled &&
                        ContactSynchronizationMonitor.Instance.AutomaticSynchronizationEnabled)
                    {
                        // Automatic sync runs only when both contact sync and automatic
                        // synchronization are enabled, and it passes false so it takes the
                        // non-user-initiated path.
                        PerformContactSync(false);
                    }

                    // Index emails
                    if (!AppConfigFile.OutlookIndexingDisable)
                    {
                        StartIndexingSharedEmail();
                    }
                }

                // The data warnings, clock check and backup check run last, after the UI is built,
                // so their message boxes appear over the prepared main window.
                CheckForDataWarnings();

                CheckSystemClock();
                CheckBackupScheduler();

                Cursor.Current = previousCursor;
            }
            catch ( SecurityException securityException )
            {
                // Provide any available authorization data to the exception for output below and in the error message.
                var ds = ServiceManager.CurrentDataService;
                // The exception's Data dictionary receives keys prefixed with "Old", "New" and
                // "DataService", plus the licensed user count; the bare throw keeps the original
                // stack trace.
                AddAuthorizationTokenData(securityException, "Old", oldAuthToken);
                AddAuthorizationTokenData(securityException, "New", authToken);
                AddAuthorizationTokenData(securityException, "DataService", ds.Authorization);
                securityException.Data["UsersAllowed"] = ds.License.UsersAllowed;
                throw;
            }
        }

        /// <summary>
        /// A null token records "&lt;None&gt;" under the "&lt;kind&gt;.Authorization" key.
        /// Otherwise it records the staff id and a ChangePassword string that is "True" only when
        /// security is enabled and a password change is required.
        /// </summary>
        private static void AddAuthorizationTokenData(
            SecurityException securityException,
            string kind,
            AuthorizationToken authorizationToken )
        {
            if (authorizationToken == null)
            {
                securityException.Data[kind + ".Authorization"] = "<None>";
                return;
            }

            securityException.Data[kind + ".Authorization.StaffId"] = authorizationToken.StaffId;
            securityException.Data[kind + ".Authorization.ChangePassword"] =
                (authorizationToken.SecurityEnabled && authorizationToken.MustChangePassword).ToString();
        }


        private void PerformContactSync(bool userInitiated)
        {
            // Item1 tells whether the license requirements are met and Item2 carries the message
            // to show. When they are not met and the message is empty, nothing happens: no prompt,
            // no sync and contact sync is not disabled.
            var checkReqMet = ContactSynchronizationMonitor.LicenseRequirementsMet;
            if (!checkReqMet.Item1)
            {
                if (!string.IsNullOrEmpty(checkReqMet.Item2))
                {
                    MessageBox.Show(this, checkReqMet.Item2, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    // After the warning, contact sync is turned off; if disabling reports failure,
                    // its message is only logged.
                    var disableContactSyncResult =
                        ContactSynchronizationMonitor.Instance.DisableContactSynchronization();
                    if (!disableContactSyncResult.Item1)
                    {
                        Logger.Warning(disableContactSyncResult.Item2);
                    }
                }
            }
            else
            {
                if (userInitiated)
                {
                    // Perform full or incremental sync based on shift state
                    var fullSync = (ModifierKeys & Keys.Shift) == Keys.Shift;
                    // Holding Shift during a user-initiated sync sets fullSync, so false is passed
                    // as the first argument; without Shift, true is passed. The automatic path
                    // below passes false for all three arguments.
                    ContactSynchronizationMonitor.Instance.PerformFullSynchronizationAsync(!fullSync, true, true);
                }
                else
                {
                    ContactSynchronizationMonitor.Instance.PerformFullSynchronizationAsync(false, false, false);
                }
            }

        }

        private void CheckForDataWarnings()
        {
            // The query returns the distinct versions of change-log entries marked user-visible
            // ("Y"); when there are none, the method returns without showing anything.
            var connectedDataRows = ServiceManager.CurrentDataService
                .QueryTable(Entities.UpdateDataChangeLog
                                .Restrict(Fields.UserVisible == "Y")
                                .DropAllBut(Fields.Version)
                                .Distinct(Fields.Version))
                .Rows;
            var connectedRowCount = connectedDataRows.Count;

            if (connectedRowCount <= 0)
            {
                return;
            }

            var databaseVersions = new List<string>(connectedRowCount);
            databaseVersions.AddRange(connectedDataRows.Cast<DataRow>()
                                                       .Select(row => row.Field<string>(0)));
            var compareInfo = Formatter.CurrentCulture.CompareInfo;
            // Versions are sorted as System.Version values when both strings parse, so "9.2" comes
            // before "10.1" even though a plain string comparison would put "10.1" first. If
            // either string fails to parse, the pair falls back to a culture-aware string
            // comparison.
            databaseVersions.Sort((a, b) =>
                                      {
                                          try
                                          {
                                              var aa = new Version(a);
                                              var bb = new Version(b);
                                              return aa.CompareTo(bb);
                                          }
                                          catch
                                          {
                                              return compareInfo.Compare(a, b);
                                          }
                                      });

            // Customer Service Phone Number to place in message
            var custService = StringFormatter.Format(MainStrings.MainApp_CheckForDataWarnings_ThisDatabaseMayContainSomeDataInconsistenciesWarning,
                            BrandManager.GetString("CustomerServicePhone", Formatter.CurrentUICulture));

            // The message starts with the customer-service text, then a blank line, then the
            // header for the version list.
            var message = custService + Environment.NewLine +
                          Environment.NewLine + MainStrings.MainApp_CheckForDataWarnings_DatabaseVersionsWithWarningsMessage;

            // Each sorted version is appended on its own line after the header.
            message = databaseVersions.Aggregate(message,
                                                 (current, version) => current + Environment.NewLine + version);

            MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void CheckSystemClock()
        {
            var currentDataService = ServiceManager.CurrentDataService;
            var serverTime = currentDataService.GetCurrentUtcTimestamp();
            var clientTime = DateTime.UtcNow;

            // Duration makes the difference absolute, so a client clock that is ahead or behind
            // the server counts the same.
            var timeDifference = serverTime.Subtract(clientTime).Duration();

            // The threshold defaults to 3 minutes and the test is >=. For example, server time
            // 10:00 and client time 10:04 give 4 minutes, which meets the threshold and shows the
            // prompt; a difference of exactly 3 minutes also shows it.
            var maxDifference = AppConfigFile.GetKeyData("MaximumClientServerClockDifferenceMinutes", 3);
            if (timeDifference.TotalMinutes >= maxDifference)
            {
                var serverName =
                    ServiceManager.CurrentSecurityService
                                  .GetDataSourceServerName(currentDataService.Authorization.DataSourceId);


                var message = StringFormatter.Format(MainStrings.MainApp_CheckSystemClock_Prompt,
                                                     timeDifference.GetDurationInWords(Formatter.CurrentUICulture),
                                                     BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                     serverName);
                MessageBox.Show(FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void CheckBackupScheduler()
        {
            // The backup check applies only outside the managed cloud hosting and on Windows major
            // version 10 or later.
            var isNotCloud = !ServiceManager.CurrentDataService.RunningInManagedAzure;
            var isWin10OnReadyPlatform = ComputerInfo.WinMajorVersion >= 10u;

            if (isNotCloud && isWin10OnReadyPlatform)
            {
                using (var sbModel = new ScheduledBackupTaskModel())
                {
                    // The task model is disposed by the using block; the scheduled backup form
                    // opens only when the existing task is reported as the V1 format.
                    if (sbModel.TaskIsV1())
                    {
                        LaunchScheduledBackupFirmForm(true);
                    }
                }
            }
        }

        // Refreshes the sync commands when the contact synchronization setup is saved
        void ContactSynchronizationSetupData_Saved(object sender, EventArgs e)
        {
            UpdateSync();
        }

        // Open the user's startup window if it is available.
        // Otherwise optionally tell the user how to choose one.

        void LoadStartupWindow( bool showMessage )
        {
            string key = null;

            // A disconnected database always opens the time and expense entry window, ignoring the
            // user's startup preference.
            if (ServiceManager.CurrentAuthorization.IsDisconnectedDatabase())
            {
                key = "ActionsTimeExpenseEntry";
            }
            else
            {
                key = UserPreferences.Instance.StartupWindow;
            }


            if ( string.IsNullOrEmpty( key ) == false )
            {
                // Only a window whose key matches and that is currently available is opened, and
                // the method returns after the first match. An empty key or no available match
                // falls through to the optional message.
                foreach ( IAvailableStartupWindow window in UserPreferences.AvailableStartupWindows )
                {
                    if ( window.Key == key && window.IsAvailable )
                    {
                        PerformClick( window.Key );
                        return;
                    }
                }
            }

            if ( showMessage )
            {
                MessageBox.Show( this, MainStrings.MainApp_LoadStartupWindow_FavoriteScreenPrompt,
                                 BrandManager.GetProductName( Formatter.CurrentUICulture ),
                                 MessageBoxButtons.OK, MessageBoxIcon.Information,
                                 MessageBoxDefaultButton.Button1 );
            }
        }

        #region Navigator

        void LoadNavigatorSettings()
        {
            // The flag stays true while the settings are applied; the finally block resets it even
            // if a step throws.
            _inChangeNavigatorSettings = true;

            try
            {
                // A value of -1 means no deferred width is pending; it is replaced below only when
                // the explorer bar is not expanded.
                _navigatorNextPinnedWidth = -1;

                var viewNavigatorTool = (StateButtonTool)_menuUltraToolbarsManager.Tools["ViewNavigator"];

                var navigatorSettings = ClientSettings.Instance.CurrentStaffSettings.NavigatorSettings;
                // Two different settings are read here. Hidden controls whether the navigator is
                // visible at all, while Pinned controls whether the pane is expanded.
                var pinned = !navigatorSettings.Hidden;
                var explorerBarPinned = navigatorSettings.Pinned;
                var width = navigatorSettings.PinnedWidth;

                // A stored width of 0 means no width was saved, so the explorer bar's preferred
                // width is used instead.
                if ( width == 0 )
                {
                    width = _navigatorUltraExplorerBar.PreferredSize.Width;
                }

                if ( explorerBarPinned )
                {
                    _navigatorUltraExplorerBar.NavigationPaneExpandedState = NavigationPaneExpandedState.Expanded;
                    _navigatorUltraExplorerBar.Width = width;
                }
                else
                {
                    _navigatorUltraExplorerBar.NavigationPaneExpandedState = NavigationPaneExpandedState.Default;
                    // When the pane is not expanded, the width is kept in
                    // _navigatorNextPinnedWidth instead of being applied now.
                    _navigatorNextPinnedWidth = width;
                }

                if ( _navigatorUltraExplorerBar.ActiveGroup == null &&
                     ServiceManager.CurrentAuthorization.IsDisconnectedDatabase() )
                {
                    // For a disconnected database with no active group, the "StaffGroup" group is
                    // made active and selected.
                    _navigatorUltraExplorerBar.ActiveGroup = _navigatorUltraExplorerBar.Groups["StaffGroup"];
                    _navigatorUltraExplorerBar.ActiveGroup.Selected = true;
                }

                _navigatorUltraExplorerBar.Visible = pinned;

                // A null data service means that we are actively exiting the program.
                if ( ServiceManager.IsCurrentDataServiceNull() == false )
                {
                    viewNavigatorTool.Checked = pinned;
                }
            }
            finally
            {
                _inChangeNavigatorSettings = false;
            }

            // This call sits after the try/finally, so it runs only when every navigator step
            // above completed without throwing.
            CheckScreenPanelBorder();
        }


        #endregion
    }

}
