/*
 * Opens, creates, restores, backs up and deletes firms, closes the open firm, and carries out
 * assorted menu actions: help and release-notes addresses, data sharing, list-pane docking,
 * Outlook items and the options dialog. Toolbar, navigator and drop-down clicks are routed through
 * PerformClick by tool key. Opening a firm first closes the current one through CloseOpenFirm.
 * CloseOpenFirm gives every screen a chance to refuse, then tears down filters, worker threads,
 * payment services and the data service. The _stoppedWorkerThreads flag is shared by
 * StopWorkerThreads, CloseOpenFirm and LaunchDeleteFirm, so teardown runs once per open firm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.CSConnectMui;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.Shell;
using TelveTro.Common.Windows.CopyData;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Core.Facade.CreditCardProcessing;
using TelveTro.Practice.Integration.Import;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.Practice.Presentation.File;
using TelveTro.Practice.Presentation.File.Import.TimeEntryData;
using TelveTro.Practice.Presentation.OpenFirm;
using TelveTro.Practice.Presentation.ReceiptEntry;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;
using TelveTro.Practice.Presentation.View;
using TelveTro.Practice.Presentation.View.CalendarView;
using TelveTro.Practice.Reports;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Server;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinToolbars;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using TelveTro.Common.Settings;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Reports.DrillDown;
using TelveTro.Common.Security;
using TelveTro.Common.DataSharing;
using TelveTro.Practice.Billing;

namespace TelveTro.Practice.Presentation.Main
{
   public sealed partial class MainApp : MainForm, IToolBarsProvider
   {
        /// <summary>
        /// Builds the help search address from the brand and the current UI culture. The French
        /// site is chosen only when the brand is "DT" and the UI language is "fr". Any brand other
        /// than "DT" or "DPM" falls through to the last branch.
        /// </summary>
        private Uri GenerateUrl(string searchText = null)
        {
            Uri url;
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

            // Uses the UI culture of the calling thread, not the firm or OS culture.
            if (BrandManager.BrandId == "DT")
            {
                if (culture.TwoLetterISOLanguageName == "fr")
                {
                    url = GenerateUrlWithQueryString("https://help.example/fr-ca/help/dt-practice/search", "dt-practice-fr-ca-site", "DT Gestion", searchText);
                }
                else
                {
                    url = GenerateUrlWithQueryString("https://help.example/en-ca/help/dt-practice/search", "dt-practice-fr-ca-site", "DT Practice", searchText);
                }
            }
            else if (BrandManager.BrandId == "DPM")
            {
                url = GenerateUrlWithQueryString("https://help.example/en-gb/help/digita-practice-advanced/search", "practice-advanced-en-gb-site", "Digita Practice Advanced", searchText);
            }
            else
            {
                url = GenerateUrlWithQueryString("https://help.example/en-us/help/practice-cs/search", "practice-cs-en-us-site", "Practice CS", searchText);
            }

            return url;
        }

        private Uri GenerateUrlWithQueryString(string url, string urlProductAndLanguage, string productCode, string searchText = null)
        {
            var uriBuilder = new UriBuilder(url);
            // InvariantCulture keeps the formatting independent of the user's locale.
            uriBuilder.Query = string.Format(CultureInfo.InvariantCulture, @"#q={0}&{1}&f:@tr_product=[{2}]", searchText, urlProductAndLanguage, productCode);
            return uriBuilder.Uri;
        }

        /// <summary> 
        /// Perform datasharing if the feature is enabled.  Shift+Click on the datasharing sync
        /// button to show the debug dialog.
        /// </summary>
      private void PerformDatasharing()
      {
         // Does nothing at all when the sync button is hidden, so the debug dialog also cannot be
         // reached then.
         if (DataSharingSyncButtonVisible())
         {
            // When Shift is held, only the debug dialog is shown and no sync runs.
            if ((ModifierKeys & Keys.Shift) != 0)
            {
               DatasharingSync.ShowDebugDialog(this);
               return;
            }
            Cursor = Cursors.WaitCursor;
            new DatasharingSync(false).Sync(this);
            // Reloads the current screen so that data changed by the sync is shown.
            RefreshCurrentScreen();
            Cursor = Cursors.Default;
         }
      }

      private void _syncDropDownButton_Click(object sender, EventArgs e)
      {
         PerformClick("ActionsSyncDatasharingAndContacts");
      }

      /// <summary>
      /// The four ViewListPane_* state tools act as one exclusive group. Any DockStyle other than
      /// Right, Top or Bottom, such as Fill or None, maps to the Left tool.
      /// </summary>
      private void DockListPaneAtNewPosition(DockStyle side)
      {
         string[] listPanePositioning = new[] { "ViewListPane_Left", "ViewListPane_Right", "ViewListPane_Top", "ViewListPane_Bottom" };
         string toolKey = "ViewListPane_Left";

         if (side == DockStyle.Right)
         {
            toolKey = "ViewListPane_Right";
         }
         else if (side == DockStyle.Top)
         {
            toolKey = "ViewListPane_Top";
         }
         else if (side == DockStyle.Bottom)
         {
            toolKey = "ViewListPane_Bottom";
         }

         // Acts only when the matching tool is already checked; an unchecked tool leaves the pane
         // and the other tools as they are.
         if (((StateButtonTool)_menuUltraToolbarsManager.Tools[toolKey]).Checked)
         {
            var screen = _screenContainerPanel.CurrentScreen as ApplicationScreenBase;
            if (screen != null)
            {
               screen.DockListPaneAtNewPosition(side, false);
               _currentListPanePosition = side;

               // The position is written to staff settings only while a data service is connected;
               // without one it is kept only in _currentListPanePosition.
               if (!ServiceManager.IsCurrentDataServiceNull())
               {
                  StaffSettings settings = ClientSettings.Instance.CurrentStaffSettings;
                  settings.ListPaneSettings.ListPanePosition = _currentListPanePosition;
               }
            }

            // Unchecks the other three positions even when no ApplicationScreenBase is current, so
            // exactly one position stays checked.
            foreach (string item in listPanePositioning)
            {
               if (item != toolKey)
               {
                  ((StateButtonTool)_menuUltraToolbarsManager.Tools[item]).Checked = false;
               }
            }
         }
      }

      internal void RefreshCurrentScreen()
      {
         // Screens that are not ApplicationScreenBase, or an empty container, are skipped
         // silently.
         var screen = _screenContainerPanel.CurrentScreen as ApplicationScreenBase;
         if (screen != null)
         {
            screen.RefreshData();
         }
      }

        [CanBeNull]
        internal ApplicationScreenBase CurrentScreen
        {
            // Null when nothing is open or the current screen is not an ApplicationScreenBase.
            get { return _screenContainerPanel.CurrentScreen as ApplicationScreenBase; }
        }

      internal void DoLink(Type screenType, object linkInfo)
      {
         _screenContainerPanel.DoLink(screenType, linkInfo);
      }

      private void SetTrainingDateOverrideCheckedState()
      {
         var setTrainingDateOverrideTool = (StateButtonTool)_menuUltraToolbarsManager.Tools["ToolsSetTrainingDateOverride"];
         // The tool is checked exactly when a training date override value is set.
         setTrainingDateOverrideTool.InitializeChecked(TrainingDateOverride.Instance.Override.HasValue);
      }

      private void MenuUltraToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
      {
         // Tools in the ReportDesign and Calendar categories are not passed to PerformClick here.
         if (e.Tool.SharedProps.Category != "ReportDesign" && e.Tool.SharedProps.Category != "Calendar")
         {
            PerformClick(e.Tool.Key);
         }
      }

      private void Navigator_ItemClick(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
      {
         PerformClick(e.Item.Key);
      }

      private void _addInteractionsUltraDropDownButton_Click(object sender, EventArgs e)
      {
         PerformClick("ActionsAdd");
      }

      private void CustomFieldviewManager_ActiveControlChanged(object sender, EventArgs e)
      {
         CustomFieldview activeControl = CustomFieldviewManager.Instance.ActiveControl;
         // Editing is enabled only when a field view is active and not read-only; a null active
         // control disables it.
         _menuUltraToolbarsManager.Tools["EditCustomFieldview"].SharedProps.Enabled = (activeControl != null && !activeControl.ReadOnly);
      }

      private static void LaunchCSConnect()
      {
         // The language is read from Connect and passed back to it along with the firm's licensing
         // details.
         string language = Connect.Language;

         IApplicationInformation appInfo = new PracticeApplicationInformation();

         Connect.RunConnect(appInfo, PracticeApplicationInformation.FirmId, PracticeApplicationInformation.ProductCodes, 
            PracticeApplicationInformation.IsTrial, PracticeApplicationInformation.CurrentPaidVersion, true, language);
      }

      [SuppressMessage("Microsoft.Usage", "CA2202", Justification = "AsyncCallService.Dispose doesn't throw any exceptions if we Dispose twice.")]
      private void LaunchOpenFirm()
      {
         // Save the name and store the service as a temporary value just in case they don't disconnect the firm.
         Tuple<AsyncDataService, string> serviceAndName = OpenFirmForm.Logon(false, this);

         // Null means the logon dialog produced no service, so the current firm stays open.
         if (serviceAndName == null)
         {
            return;
         }

         // If a screen refuses to close, the open firm stays as it was and the new service is not
         // installed.
         if (!CloseOpenFirm(true))
         {
            return;
         }

         AsyncDataService tempService = serviceAndName.Item1;
         string firmName = serviceAndName.Item2;

         // The authorization in force before the new service is installed is handed to
         // HandleFirmOpened together with the new one.
         var previousAuth = ServiceManager.TryGetCurrentAuthorization;
         // If installing the new service fails, HandleFirmOpened is not called.
         if (!InstallNewGlobalDataService(this, tempService, SetupControl.WorkItem))
         {
            return;
         }

         HandleFirmOpened(firmName, ServiceManager.TryGetCurrentAuthorization, previousAuth);
      }

      private void LaunchNewFirm()
      {
         NewFirmForm firm = new NewFirmForm();
         firm.ShowDialog(this);
      }

      /// <summary>
      /// The presenter is wired to the view before it is shown, and the using block disposes the
      /// view once the dialog closes.
      /// </summary>
      private static void NewRemoteTimeEntryFirm(MainApp mainApp)
      {
         NewRemoteFirmPresenter presenter = new NewRemoteFirmPresenter();
         using (ImportTimeEntryDataView view = new ImportTimeEntryDataView())
         {
            presenter.ImportTimeEntryDataView = view;
            view.ShowDialog(mainApp);
         }
      }

      private void LaunchRestoreFirm()
      {
         RestoreFirmForm firm = new RestoreFirmForm();
         firm.ShowDialog(this);
      }

      /// <summary>
      /// Chooses the release-notes page by brand and UI language, in the same way GenerateUrl
      /// chooses the help site.
      /// </summary>
      private static void LaunchBulletins()
      {
         CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

         if (BrandManager.BrandId == "DT")
         {
            if (culture.TwoLetterISOLanguageName == "fr")
            {
               ZenlelixHelp.Default.RequestHelp("https://help.example/fr-ca/help/dt-practice/getting-help/release-notes");
            }
            else
            {
               ZenlelixHelp.Default.RequestHelp("https://help.example/en-ca/help/dt-practice/getting-help/release-notes");
            }
         }
         else if (BrandManager.BrandId == "DPM")
         {
            ZenlelixHelp.Default.RequestHelp("https://help.example/en-gb/help/digita-practice-advanced/getting-help/release-notes");
         }
         else
         {
            ZenlelixHelp.Default.RequestHelp("https://help.example/en-us/help/practice-cs/release-notes");
         }
      }

      private void LaunchBackupFirm()
      {
         BackupFirmForm firm = new BackupFirmForm();
         firm.ShowDialog(this);
      }

      private void LaunchDeleteFirm()
      {
         using (DeleteFirmForm firm = new DeleteFirmForm())
         {
            // The handler is attached only while the dialog is open and is removed in the finally
            // block, even if the dialog throws.
            firm.FirmDeleting += DeleteFirmForm_FirmDeleting;
            try
            {
               firm.ShowDialog(this);
            }
            finally
            {
               // If worker threads were stopped while the dialog was open, the firm is finished
               // closing without saving filters or logging out.
               if (_stoppedWorkerThreads)
               {
                  CloseOpenFirm(false);
               }

               firm.FirmDeleting -= DeleteFirmForm_FirmDeleting;
            }
         }
      }


      private void LaunchScheduledBackupFirmForm(bool showFixDialog = false)
      {
         try
         {
            using (ScheduledBackupFirmForm form = new ScheduledBackupFirmForm())
            {
               // The view and the presenter hold references to each other, so both assignments are
               // needed before binding.
               form.View.ShowFixDialog = showFixDialog;
               var presenter = new ScheduledBackupFirmPresenter();
               form.View.Presenter = presenter;
               presenter.View = form.View;

               ScheduledBackupTaskModel task = new ScheduledBackupTaskModel();
               // The dialog is shown only when the scheduled task loads. Otherwise an error
               // appears only if the task reports a non-empty IDataErrorInfo.Error; a failure with
               // no error text is silent.
               if (task.LoadTask())
               {
                  presenter.DataSource = task;
                  presenter.BindData();

                  form.ShowDialog(this);
               }
               else
               {
                  IDataErrorInfo taskAsError = task;
                  if (!String.IsNullOrEmpty(taskAsError.Error))
                  {
                     MessageBox.Show(this, StringFormatter.Format(MainStrings.MainApp_LaunchScheduledBackupFirmFormErrorPrompt, taskAsError.Error),
                        MainStrings.MainApp_ScheduledDatabaseBackupCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // Any exception thrown while building or showing the form is reported with the same
            // prompt, using the exception message.
            MessageBox.Show(this, StringFormatter.Format(MainStrings.MainApp_LaunchScheduledBackupFirmFormErrorPrompt, ex.Message),
               MainStrings.MainApp_ScheduledDatabaseBackupCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }


      private void StopWorkerThreads()
      {
         // The flag makes repeated calls do nothing until CloseOpenFirm resets it once the firm is
         // closed.
         if (!_stoppedWorkerThreads)
         {
            // Scheduling is switched off while firm-specific cron tasks and background services
            // are removed, and switched back on before the copy-data channels, imports and timers
            // are cleared.
            CronTaskManager.Instance.Enable(false);
            SubmittalManager.Instance.CancelAll();

            RemoveFirmSpecificCronTasks();

            if (OutlookManager.IsOutlookInstalled)
            {
               ContactSynchronizationMonitor.Instance.Shutdown();
            }

            ReleaseSharedEmailIndexerThread();

            Reports_HandleFirmClosing();

            CronTaskManager.Instance.Enable(true);

            RemoveFirmSpecificCopyDataChannels();

            FileImportManager.Instance.CancelRequests();
            ActiveTimerManager.Instance.Clear();

            // Explicitly call CloseDetailView to avoid Access Violations (AV)
            if (_timersForm != null)
            {
               _timersForm.CloseDetailView();
               _timersForm.Close();
               _timersForm.Dispose();
               _timersForm = null;
            }

            // Terminating the work items last lets the services above shut down before the units
            // of work they use are released.
            ClearOutOurWorkItem();
            _stoppedWorkerThreads = true;
         }
      }

      private bool CloseOpenFirm(bool performUpdates)
      {
         // Nothing is torn down unless every form and screen agrees to close; a refusal returns
         // false, and LaunchOpenFirm then keeps the current firm.
         if (CloseScreens())
         {
            // The authorization is captured up front because the filter save and the logout below
            // both depend on it, and the data service may be cleared before the logout check
            // finishes.
            AuthorizationToken currentAuthorization = ServiceManager.TryGetCurrentAuthorization;

			// Save is optional so that we can skip this step and eliminate
			// the cost of writes on the slow disks this server is on. Edit
			// should continue to perform the save on the local disk installation.
			// Fix for CHG0036281 - p1
			if (performUpdates && currentAuthorization != null)
			{
				ActiveFilterManager.Instance.SaveActiveFilters();
			}

			// The filter manager is cleared whether or not filters were saved, so the next firm
			// starts with a fresh instance.
			ActiveFilterManager.ClearInstance();

			StopWorkerThreads();

			CreditCardService.Dispose();

			SecurePayBrowser.Release();

			// Changing this by itself won't change the title, that is handled by an event handler.
			CurrentFirmName = null;

            // If the user settings are about to be deleted, don't bother saving them.
            if (!UserPreferences.Instance.AutomaticallySignOutUponExit)
            {
               // When sign-out on exit is set, preferences are not reset and the data service is
               // left in place.
               UserPreferences.Instance.Reset();
               // Logout from the server so that if user attempts to open a file without
               // closing this one, he won't have to wait about 10 minutes to log in.
               // Fix for CHG0036281 - p2 part 1
               if (performUpdates && currentAuthorization!=null)
               {
                  // Logout runs only when updates are requested and an authorization existed.
                  // LaunchDeleteFirm passes false, so it skips the logout and the filter save.
                  ServiceManager.CurrentSecurityService.Logout(currentAuthorization.AuthorizationString);
               }
               ServiceManager.CurrentDataService = null;
            }
            HandleFirmClosed();
            // Resetting the flag lets StopWorkerThreads run again for the next firm.
            _stoppedWorkerThreads = false;
            return true;
         }

         return false;
      }

      private static void ClearOutOurWorkItem()
      {
         // Need to clear the entire work item since our work item is root (owns the unit of work)
         List<WorkItem> workitems = SetupControl.WorkItem.WorkItems.Select(kvp => kvp.Value).ToList();
         // The work items are copied to a list first, so terminating an item does not disturb the
         // collection being enumerated.
         foreach (WorkItem workItem in workitems)
         {
            workItem.Terminate();
         }
      }

        /// <summary>
        /// Closes forms from the outside in and stops at the first refusal. On-the-fly starter
        /// forms close first, then external dashboards, then child dialogs, then screens. A refusal
        /// leaves the later groups open.
        /// </summary>
        private bool CloseScreens()
        {
            // Close on-the-fly starter forms.
            if (!OnTheFlyStarter.CloseAllForms())
            {
                return false;
            }

            //Close external dashboards. (PRA-2230)
            if (!ExternalDashboardForm.CloseExternalDashboardForms())
            {
                return false;
            }

            // Close child view screens first.
            _screenContainerPanel.CloseChildDialogs();

            // The result of CloseAllScreens decides whether the firm can be closed.
            return _screenContainerPanel.CloseAllScreens();
        }

      private static bool OutlookAvailable()
      {
         return OutlookManager.IsOutlookInstalled;
      }

      /// <summary>
      /// On the staff calendar screen the screen creates the task itself. Elsewhere an Outlook task
      /// is created directly, and wrapper errors are shown in the Outlook error form.
      /// </summary>
      private void CreateNewOutlookTasksDialog()
      {
         StaffCalendarScreen screen = _screenContainerPanel.CurrentScreen as StaffCalendarScreen;
         if (screen != null)
         {
            screen.CreateNewOutlookTasksDialog();
         }
         else
         {
            try
            {
               TelveTro.Common.Office.Outlook.Tasks.CreateNewItem();
            }
            catch (OutlookComWrapperException ex)
            {
               OutlookErrorForm.Show(this, ex);
            }
         }
      }

      /// <summary>
      /// Works like CreateNewOutlookTasksDialog, but creates an appointment.
      /// </summary>
      private void CreateNewOutlookAppointmentDialog()
      {
         StaffCalendarScreen screen = _screenContainerPanel.CurrentScreen as StaffCalendarScreen;
         if (screen != null)
         {
            screen.CreateNewOutlookAppointmentDialog();
         }
         else
         {
            try
            {
               TelveTro.Common.Office.Outlook.Appointments.CreateNewItem();
            }
            catch (OutlookComWrapperException ex)
            {
               OutlookErrorForm.Show(this, ex);
            }
         }
      }


      private void SetupUserPreferences()
      {
         // Determine which Options screen to display
         string selectScreenName = string.Empty;

         // Chooses which options page to open from the namespace of the current screen. The first
         // match wins; an empty name is used when no screen is open or none matches.
         if (_screenContainerPanel != null && _screenContainerPanel.CurrentScreen != null)
         {
            var screenNamespace = _screenContainerPanel.CurrentScreen.GetType().Namespace;

            if (screenNamespace != null)
            {
               // Time entry and receipt screens must match the namespace exactly. Billing and
               // staff screens match by Contains, so screens in nested namespaces also match; for
               // example "X.Billing.Detail" contains "X.Billing".
               if (screenNamespace == typeof(TimeExpenseEntryLinkInfo).Namespace)
               {
                  selectScreenName = "TimeExpenseEntry";
               }
               else if (screenNamespace.Contains(typeof(Billing.BillingScreen).Namespace))
               {
                  selectScreenName = "Billing";
               }
               else if (screenNamespace == typeof(ReceiptEntryLinkInfo).Namespace)
               {
                  selectScreenName = "ReceiptAdjustmentEntry";
               }
               else if (screenNamespace.Contains(typeof(ManageStaffScreen).Namespace))
               {
                  selectScreenName = "Scheduling";
               }
            }
         }

         // CurrentAuthorization is read without a check, so this needs a logged-on firm.
         UserPreferencesSetupForm.ShowUserPreferencesDialog(this, ServiceManager.CurrentAuthorization.StaffKey, false, selectScreenName);
      }

      private void mgrDocking_AfterPaneButtonClick(object sender, Infragistics.Win.UltraWinDock.PaneButtonEventArgs e)
      {
         // When a docked pane is closed with its close button, the ViewNavigator toggle is updated
         // to show whether the pane is still open.
         if (e.Button == Infragistics.Win.UltraWinDock.PaneButton.Close)
         {
            var toggleNavigatorTool = (StateButtonTool)_menuUltraToolbarsManager.Tools["ViewNavigator"];
            toggleNavigatorTool.Checked = !e.Pane.Closed;
         }
      }
   }
}
