/*
 * Manages the main form's firm-specific background tasks and copy-data channels, keeps status-bar
 * panels and toolbar tools in step with firm settings, and sets the Edit menu from whichever
 * control has focus. When the shown screen changes, the old screen's controls are unsubscribed,
 * and every control in the new screen's tree is then subscribed for Enter and ControlAdded. Focus
 * anywhere on the screen therefore reaches EditControl_Enter, which starts a timer whose ticks
 * probe the focused control by reflection for Undo, Cut, Copy and Paste support. Cron tasks and
 * channel names are recorded as they are added, so the matching Remove methods can take exactly
 * those away again. Handlers that touch controls check InvokeRequired and re-run themselves on the
 * UI thread through Invoke.
 */
using System;
using System.IO.IsolatedStorage;
using System.Drawing;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using System.ComponentModel;
using TelveTro.Common.Portlets;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using Infragistics.Win.UltraWinExplorerBar;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls;
using Formatter = TelveTro.Common.Formatter;
using System.Data;
using TelveTro.Common.Shell;
using TelveTro.Common.Log;
using System.Collections.Generic;
using TelveTro.Common.Security;
using Application = System.Windows.Forms.Application;
using Control = System.Windows.Forms.Control;
using DialogResult = System.Windows.Forms.DialogResult;
using Keys = System.Windows.Forms.Keys;
using MessageBox = System.Windows.Forms.MessageBox;
using Timer = System.Windows.Forms.Timer;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema;
using Infragistics.Win.Misc;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.Settings;
using TelveTro.Common.Services;
using TelveTro.Common.DataSharing;
using TelveTro.PracticeSchema.License;
using TelveTro.Practice.Datasharing;
using TelveTro.PracticeSchema.Enumerations;

using TelveTro.Common.Settings.Client;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Office;
using System.Threading;
using System.Windows;
using TelveTro.Common.Windows.CopyData;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Integration.Import;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Infolets.SystemInformation;
using Infragistics.Win.UltraWinStatusBar;
using TelveTro.Practice.Controls;
using TelveTro.Common.CSConnectMui;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.Windows;
using TelveTro.Practice.Billing;
using Infragistics.Win;
using Microsoft.Practices.CompositeUI;
using TelveTro.Common.Office.Word;
using System.ComponentModel.Design;
using System.Reflection;
using TelveTro.Common.Office.Excel;
using TelveTro.Practice.Resources;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;

namespace TelveTro.Practice.Presentation.Main {
	public sealed partial class MainApp : MainForm, IToolBarsProvider {

		/// <summary>
		/// Copy-data channel name registered only while IntegrationService.Allowed is true. It is
		/// also kept as a key in _firmSpecificCopyDataChannelNames, so
		/// RemoveFirmSpecificCopyDataChannels drops it along with the other firm channels.
		/// </summary>
		private const string ClientStatusUpdaterChannel = "{3c8231e1-b6f5-41a3-bfa1-45b19924b524}";

		#region Private Methods
		private void UpdateCurrentPeriod() {
			// Checked before marshalling so that Invoke is never attempted on a form that has
			// already been disposed.
			if (IsDisposed) { return; }

			if (InvokeRequired) {
				Invoke(new MethodInvoker(UpdateCurrentPeriod));
				return;
			}
						
			// A null authorization means no firm is signed in, so the panel is hidden rather than
			// showing dates from stale settings. Otherwise both dates use the short date pattern
			// "d" of the current culture.
			AuthorizationToken auth = ServiceManager.TryGetCurrentAuthorization;
			if (auth != null) {
				FirmSettings fs = FirmSettings.Instance;
				_currentPeriodPanel.Text = StringFormatter.Format(MainStrings.MainApp_UpdateCurrentPeriodStatusBar,
				                                                  fs.PeriodBeginDate.ToString("d", Formatter.CurrentCulture),
				                                                  fs.PeriodEndDate.ToString("d", Formatter.CurrentCulture));
				_currentPeriodPanel.Visible = true;
			} else {
				_currentPeriodPanel.Visible = false;
			}
		}

		/// <summary>
		/// Used as the report callback of BackupWarningCronTask. It marshals to the UI thread
		/// before touching the panel. A null or empty message hides the panel, and any other text
		/// shows it.
		/// </summary>
		private void SetBackupWarning(string message) {
			if (InvokeRequired) {
				Invoke(new Action<string>(SetBackupWarning), message);
				return;
			}
			
			var panel = _databaseBackupWarningPanel;
			
			if (panel.Disposed) { 
				return; 
			}

			panel.Text = message;
			panel.Visible = !string.IsNullOrEmpty(message);
		}

		private void UpdateSync() {
			// Each sync tool is enabled exactly when it is visible, so a hidden tool is also
			// disabled. UpdateFirstInGroup runs only after all three visibility changes, so it
			// sees the final set of visible tools.
			var syncTool = _menuUltraToolbarsManager.Tools["ActionsSync"];
			syncTool.SharedProps.Visible = SyncButtonVisible();
			syncTool.SharedProps.Enabled = syncTool.SharedProps.Visible;

			var datasharingSyncTool = _menuUltraToolbarsManager.Tools["ActionsSyncDatasharing"];
			datasharingSyncTool.SharedProps.Visible = DataSharingSyncButtonVisible();
			datasharingSyncTool.SharedProps.Enabled = datasharingSyncTool.SharedProps.Visible;

			var contactSyncTool = _menuUltraToolbarsManager.Tools["ActionsSyncOutlookContacts"];
			contactSyncTool.SharedProps.Visible = ContactSyncButtonVisible();
			contactSyncTool.SharedProps.Enabled = contactSyncTool.SharedProps.Visible;

			UpdateFirstInGroup(_menuUltraToolbarsManager.Toolbars["MainToolBar"].Tools);
		}

		/// <summary>
		/// adds a cron-task that should only be added to a form if a given criteria is met
		/// </summary>
		private void AddFirmSpecificCronTask(CronTask task) {
			// The Id is recorded before the task is handed to the manager, so
			// RemoveFirmSpecificCronTasks can later find, cancel and dispose every task added
			// here.
			task.Enable = true;
			_firmSpecificCronTaskGuids.Add(task.Id);
			CronTaskManager.Instance.AddTask(task);
		}
		
		private void AddFirmSpecificCronTasks() {
			// A disconnected database gets no firm tasks at all. Most tasks receive
			// dataService.Clone() rather than the service itself, while the portal event and
			// portal user tasks get ServiceManager.CurrentDataService directly. The
			// recurring-project task needs the practice license, and the reminder task
			// additionally needs project or staff management.
			IDataService dataService = ServiceManager.CurrentDataService;

			if (dataService.Authorization.IsDisconnectedDatabase()) {
				return;
			}
			
			AddFirmSpecificCronTask(new ConvertPortalDataCronTask(dataService.Clone(), this));

			if (dataService.License.IsPracticeEnabled) {
				AddFirmSpecificCronTask(new RecurringProjectCronTask(dataService.Clone()));
				if(dataService.License.IsProjectManagementEnabled || dataService.License.IsStaffManagementEnabled){
					AddFirmSpecificCronTask(new ReminderGeneratorCronTask(dataService.Clone()));
				}
			}

			var batchImportCronTask = new BatchImportCronTask();
			// This subscription is undone in RemoveFirmSpecificCronTasks by a cast to
			// BatchImportCronTask, so the two places must change together.
			batchImportCronTask.Imported += ActiveTimers.ClientStatusEventSink.OnImported;
			AddFirmSpecificCronTask(batchImportCronTask);
			AddFirmSpecificCronTask(new PortalEventCronTask(ServiceManager.CurrentDataService));
			AddFirmSpecificCronTask(new PortalUserCronTask(ServiceManager.CurrentDataService));
			AddFirmSpecificCronTask(new ToastNotificationCronTask(this));
			AddFirmSpecificCronTask(GetCustomReportLayoutUpdaterCronTask());

			AddFirmSpecificCronTask(new BackupWarningCronTask(dataService.Clone(), SetBackupWarning));
		}
		
		private void RemoveFirmSpecificCronTasks() {
			// The manager is switched off while tasks are removed and switched back on afterwards.
			// For each task, the order is: detach the Imported handler, remove it from the
			// manager, cancel it, then dispose it if it is IDisposable. Ids the manager no longer
			// knows are skipped. The list is cleared at the end, so a second call removes nothing.
			CronTaskManager.Instance.Enable(false);

			foreach (Guid cronTaskId in _firmSpecificCronTaskGuids) {
				CronTask cronTask = CronTaskManager.Instance.FindTask(cronTaskId);
				if (cronTask != null) {
					var batchImportCronTask = cronTask as BatchImportCronTask;
					if (batchImportCronTask != null) {
						batchImportCronTask.Imported -= ActiveTimers.ClientStatusEventSink.OnImported;
					}
					CronTaskManager.Instance.RemoveTask(cronTaskId);
					cronTask.CancelTask();
					(cronTask as IDisposable)?.Dispose();
				}
			}
			_firmSpecificCronTaskGuids.Clear();
			CronTaskManager.Instance.Enable(true);
		}
		
		private void AddFirmSpecificCopyDataChannels() {
			// The dictionary works as a set of names, and its values are always null. The
			// integration channel is added only when allowed. Every tracked name is then
			// registered with _copyDataObject, skipping names it already holds, so repeated calls
			// add no duplicates.
			if (IntegrationService.Allowed && !_firmSpecificCopyDataChannelNames.ContainsKey(ClientStatusUpdaterChannel)) {
				_firmSpecificCopyDataChannelNames.Add(ClientStatusUpdaterChannel, null);
			}

			foreach (string channel in _firmSpecificCopyDataChannelNames.Keys) {
				if (!_copyDataObject.Channels.Contains(channel)) {
					_copyDataObject.Channels.Add(channel);
				}
			}
		}

		private void RemoveFirmSpecificCopyDataChannels() {
			// With no channel collection, the method returns before clearing the tracked names, so
			// they remain for a later call. Otherwise every tracked name is removed and the
			// tracking is emptied.
			if (_copyDataObject.Channels == null) {
				return;
			}
			foreach (string channel in _firmSpecificCopyDataChannelNames.Keys) {
				if (_copyDataObject.Channels.Contains(channel)) {
					_copyDataObject.Channels.Remove(channel);
				}
			}
			_firmSpecificCopyDataChannelNames.Clear();
		}
		
		private void AddFirmSpecificCopyDataChannel() {
			// Single-channel counterpart used when IntegrationService.Allowed turns on after the
			// firm is open. It registers the channel with _copyDataObject and records it for later
			// removal.
			if (!_copyDataObject.Channels.Contains(ClientStatusUpdaterChannel)) {
				_copyDataObject.Channels.Add(ClientStatusUpdaterChannel);
			}
			
			if (!_firmSpecificCopyDataChannelNames.ContainsKey(ClientStatusUpdaterChannel)) {
				_firmSpecificCopyDataChannelNames.Add(ClientStatusUpdaterChannel, null);
			}
		}

		private void RemoveFirmSpecificCopyDataChannel() {
			// Undoes AddFirmSpecificCopyDataChannel and tolerates a null channel collection. Each
			// removal is guarded, so calling it when nothing is registered has no effect.
			if (_copyDataObject.Channels != null && _copyDataObject.Channels.Contains(ClientStatusUpdaterChannel)) {
				_copyDataObject.Channels.Remove(ClientStatusUpdaterChannel);
			}
			if (_firmSpecificCopyDataChannelNames.ContainsKey(ClientStatusUpdaterChannel)) {
				_firmSpecificCopyDataChannelNames.Remove(ClientStatusUpdaterChannel);
			}
		}

		/// <summary>
		/// initializes the Copy Data Object
		/// </summary>
		private void InitializeCopyDataObject() {
			// The listener is attached to the form's window handle only if it has no handle yet;
			// the DataReceived subscription follows in either case.
			if (_copyDataObject.Handle == IntPtr.Zero) {
				_copyDataObject.AssignHandle(Handle);
			}
			
			_copyDataObject.DataReceived += CopyDataObject_DataReceived;
		}
		
		/// <summary>
		/// can we enable the ListPane command in the Menu?
		/// </summary>
		private bool EnableListPaneMenuCommand() {
			// Returns false when no screen is shown, as well as for screens without a list pane.
			return _screenContainerPanel.CurrentScreen != null && _screenContainerPanel.CurrentScreen.ScreenHasListPane;
		}
		
		private void UpdateListPaneMenuCommand() {
			// Any exception is swallowed, for example a missing tool or one that is not a
			// PopupMenuTool. In that case the tool keeps its previous enabled state.
			try {
				var listPaneTool = (PopupMenuTool)_menuUltraToolbarsManager.Tools["ViewListPane"];
				listPaneTool.SharedProps.Enabled = EnableListPaneMenuCommand();
			} catch {}
		}

		private void ApplicationScreenBase_TextChanged(object sender, EventArgs e) {
			UpdateText();
		}

		private void _screenContainerPanel_ScreenChange(object sender, ScreenChangeEventArgs e) {
			// Runs before the switch. The old screen's default buttons are cleared so they cannot
			// react to Enter or Escape on the next screen.
			AcceptButton = null;
			CancelButton = null;

			ScreenBase currentScreen = _screenContainerPanel.CurrentScreen;
			
			PrintableScreen_ScreenChange(currentScreen);
			
			if (currentScreen != null) {
				// clear active control
				_editMenuTimer.Stop();
				_activeControl = null;
				DisableEditCommands();
				
				UnsubscribeFromControlEvents();

				var appScreen = currentScreen as ApplicationScreenBase;
				if (appScreen != null) {
					appScreen.TextChanged -= ApplicationScreenBase_TextChanged;
				}
			}
		}

		public override DockStyle CurrentListPaneDockStyle() {
			return _currentListPanePosition;
		}

		private void _screenContainerPanel_ScreenChanged(object sender, EventArgs e) {
			// Runs after the switch. The new screen's list pane is docked at the remembered
			// position. The border check and UpdateCurrentScreen run even when no screen is shown.
			ScreenBase newScreen = _screenContainerPanel.CurrentScreen;

			if (newScreen != null) {
				newScreen.DockListPaneAtNewPosition(_currentListPanePosition, false);
				UpdateListPaneMenuCommand();
				
				// change event sink of updated screen
				if (_controlControlAdded == null) {
					// Created once and kept in a field, so SubscribeToControlEvents and
					// UnsubscribeFromControlEvents attach and detach the same delegate.
					_controlControlAdded = Control_ControlAdded;
				}

				// A fresh list receives every control subscribed on the new screen;
				// UnsubscribeFromControlEvents walks it at the next screen change.
				_controlsArray = new ArrayList();
				SubscribeToControlEvents(newScreen);

				var appScreen = newScreen as ApplicationScreenBase;
				if (appScreen != null) {
					appScreen.TextChanged += ApplicationScreenBase_TextChanged;
				}
				UpdateText(newScreen);				
				PrintableScreen_ScreenChanged(newScreen);
			}

			CheckScreenPanelBorder();
			UpdateCurrentScreen();
		}

		private void _screenContainerPanel_HistoryChanged(object sender, EventArgs e) {
			UpdateHistory();
		}

		private void MainApp_BeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e) {
			if (e.Tool.Key != "Tools") {
				return;
			}
			
			// Re-evaluated each time the Tools menu drops down. The five maintenance tools appear
			// only if Shift is held at that moment and ToolAvailable allows them. Example: without
			// Shift, all five are hidden whatever the privileges.
			bool shiftPressed = (ModifierKeys & Keys.Shift) != 0;
			PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
			PracticeLicenseData license = ServiceManager.CurrentDataService.License;


			var dashboardTool = _menuUltraToolbarsManager.Tools["ToolsRecalculateDashboardAmounts"];
			dashboardTool.SharedProps.Visible = (shiftPressed && ToolAvailable(dashboardTool.Key, privileges, license));

			var showDataWarnings = _menuUltraToolbarsManager.Tools["ToolsShowDataWarnings"];
			showDataWarnings.SharedProps.Visible = (shiftPressed && ToolAvailable(showDataWarnings.Key, privileges, license));

			var checkConstraints = _menuUltraToolbarsManager.Tools["ToolsCheckAllDatabaseConstraints"];
			checkConstraints.SharedProps.Visible = (shiftPressed && ToolAvailable(checkConstraints.Key, privileges, license));

			var rebuildScheduleCache = _menuUltraToolbarsManager.Tools["ToolsRebuildScheduleItemAssignmentListCacheTable"];
			rebuildScheduleCache.SharedProps.Visible = (shiftPressed && ToolAvailable(rebuildScheduleCache.Key, privileges, license));
			
			var updatePortalUsers = _menuUltraToolbarsManager.Tools["ToolsUpdatePortalUsers"];
			updatePortalUsers.SharedProps.Visible = (shiftPressed && ToolAvailable(updatePortalUsers.Key, privileges, license));
		}

		private void DataSharingService_EnabledChanged(object sender, EventArgs e) {
			UpdateSync();
		}

		private void firmSettings_FirmSettingsChanged(object sender, EventArgs e) {
			if(InvokeRequired) {
				// Marshals to the UI thread, then refreshes the period panel, menus, report design
				// tools and format culture from the new settings.
				Invoke(new EventHandler(firmSettings_FirmSettingsChanged), new[] { sender, e });
				return;
			}
			UpdateCurrentPeriod();
			UpdateMenus();
			UpdateReportDesignTools(_screenContainerPanel.CurrentScreen);
			
			// Whether the channel is registered serves as the record of whether integration
			// messages are being received. A channel is added or removed only when that record
			// disagrees with IntegrationService.Allowed. Example: allowed and not registered means
			// it is added; allowed and already registered means nothing changes.
			bool integrationServiceEnabled = _copyDataObject.Channels.Contains(ClientStatusUpdaterChannel);
			if (IntegrationService.Allowed && !integrationServiceEnabled) {
				AddFirmSpecificCopyDataChannel();
			} else if (!IntegrationService.Allowed && integrationServiceEnabled) {
				RemoveFirmSpecificCopyDataChannel();
			}

			InitializeFormatCulture();
		}

		protected override void OnLocationChanged(EventArgs e) {
			base.OnLocationChanged(e);

			// Changes while hidden or minimized are ignored. The location is stored only in the
			// Normal state, so a maximized position never overwrites the restored one, while
			// Maximized itself is still saved as the window state.
			if (Visible && WindowState != FormWindowState.Minimized) {
				var mas = ClientSettings.Instance.MainAppSettings;
				if (WindowState == FormWindowState.Normal) {
					mas.Location = Location;
				}
				mas.WindowState = WindowState;
			}
		}

		protected override void OnSizeChanged(EventArgs e) {
			base.OnSizeChanged(e);

			// Same rule as OnLocationChanged: only a Normal window's size is stored, and the
			// window state is stored when the window is visible and not minimized.
			if (Visible && WindowState != FormWindowState.Minimized) {
				var mas = ClientSettings.Instance.MainAppSettings;
				if (WindowState == FormWindowState.Normal) {
					mas.Size = Size;
				}
				mas.WindowState = WindowState;
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			base.OnClosing(e);

			// The open firm is closed only when no handler cancelled the close and a data service
			// exists.
			if (!e.Cancel && !ServiceManager.IsCurrentDataServiceNull()) {
				CloseOpenFirm(true);
			}
		}

		protected override void OnHelpRequested(HelpEventArgs hevent) {
			// The base method is not called, so HelpRequested subscribers are not raised; help
			// always goes to ZenlelixHelp instead.
			hevent.Handled = true;
			ZenlelixHelp.Default.RequestHelp();
		}

		private void EmailLogFiles() {
			if (DesignMode) {
				return;
			}
			
			// Without MAPI, only an informational prompt is shown. Otherwise the subject is built
			// from the licensed firm id and name, and an Outlook COM failure is reported in
			// OutlookErrorForm instead of being thrown.
			if (Mapi.IsMapiAvailable(Handle)) {
				TelveTro.Common.License.CommonLicenseData licenseData = PracticeLicenseService.LicenseServiceInstance.GetLicense();
				
				int firmId = licenseData.FirmId;
				string firmName = licenseData.FirmName;

				string subject = StringFormatter.Format(MainStrings.MainApp_EmailLogFiles_Subject,
				                                        Formatter.FormatInteger(firmId, Formatter.CurrentCulture, false),
				                                        firmName);
				string body = MainStrings.MainApp_EmailLogFiles_Body;

				try {
					OutlookManager.EmailLogFiles(Handle, string.Empty, string.Empty, subject, body);
				} catch (OutlookComWrapperException ex) {
					OutlookErrorForm.Show(this, ex);
				}
			} else {
				MessageBox.Show(this,
				                MainStrings.MainApp_EmailLogFilesPrompt,
				                BrandManager.GetProductName(Formatter.CurrentUICulture),
				                MessageBoxButtons.OK,
				                MessageBoxIcon.Information);
			}
		}

		private static void SetupLoggerInfo(string currentFirmName) {
			// The properties left by the previous firm are removed before new ones are set. The
			// SQL version query runs through the current data service, so a firm must already be
			// open when this is called.
			Logger.SetDatabase(currentFirmName);
			Logger.RemoveExtendedProperty("OSVersion");
			Logger.RemoveExtendedProperty("Memory");
			Logger.RemoveExtendedProperty("SQLVersionInfo");

			var os = SystemInfo.OSVersion;
			os.DoWork();
			Logger.SetExtendedProperty("OSVersion", os.Result);

			var mem = SystemInfo.TotalPhysicalMemory;
			mem.DoWork();
			Logger.SetExtendedProperty("Memory", mem.Result);

			IDataService ds = ServiceManager.CurrentDataService;
			var sqlVersion = (string)ds.QueryScalar(new QueryReference("SELECT @@version"));
			Logger.SetExtendedProperty("SQLVersionInfo", sqlVersion);

			int dataSourceId = ds.Authorization.DataSourceId;
			ISecurityService securityService = ServiceManager.CurrentSecurityService;
			string dataSourceServer = securityService.GetDataSourceServerName(dataSourceId);
			Logger.SetExtendedProperty("SQLServerName", dataSourceServer);
			Logger.SetExtendedProperty("BrandId", BrandManager.BrandId);
		}

		private void ManageEditMenuFunctions(string function) {
			// Calls the control's public parameterless method with the given name, such as Undo or
			// Paste. It requires _activeControl to be set and the method to exist; otherwise the
			// call throws.
			var control = _activeControl.GetType();
			MethodInfo methodInfo = control.GetMethod(function, Type.EmptyTypes);
			methodInfo.Invoke(_activeControl, null);
		}

		private void SubscribeToControlEvents(Control control) {
			// recursion into a control's children
			if (control.HasChildren) {
				foreach (Control child in control.Controls) {
					SubscribeToControlEvents(child);
				}
			}

			// add to our list
			_controlsArray.Add(control);

			// subscribe to events
			control.ControlAdded += _controlControlAdded;
			control.Enter += _controlEnter;
		}

		private void UnsubscribeFromControlEvents() {
			foreach (Control control in _controlsArray) {
				control.ControlAdded -= _controlControlAdded;
				control.Enter -= _controlEnter;
			}
			_controlsArray.Clear();
		}

		private void Control_ControlAdded(object sender, ControlEventArgs e) {
			SubscribeToControlEvents(e.Control);
		}

		private void LogActiveControl() {
			// With no active control the property is removed. Otherwise the names are joined from
			// the outermost parent down. Example: control nameBox inside panel details inside form
			// Main gives "Main.details.nameBox".
			if (_activeControl == null) {
				Logger.RemoveExtendedProperty("LastActiveControlName");
				return;
			}

			string ctrlName = string.Empty;
			ctrlName += _activeControl.Name;
			Control tempControl = _activeControl.Parent;

			while (tempControl != null) {
				string prevName = ctrlName;
				ctrlName = string.Empty;
				ctrlName += tempControl.Name;
				ctrlName += ".";
				ctrlName += prevName;
				tempControl = tempControl.Parent;
			}

			Logger.SetExtendedProperty("LastActiveControlName", ctrlName);
		}

		private void DisableEditCommands() {
			_menuUltraToolbarsManager.Tools["EditUndo"].SharedProps.Enabled = false;
			_menuUltraToolbarsManager.Tools["EditCut"].SharedProps.Enabled = false;
			_menuUltraToolbarsManager.Tools["EditCopy"].SharedProps.Enabled = false;
			_menuUltraToolbarsManager.Tools["EditPaste"].SharedProps.Enabled = false;
		}

		private void EditControl_Enter(object sender, EventArgs e) {
			// The timer is stopped first so that a tick cannot run against the previously focused
			// control.
			_editMenuTimer.Stop();

			_activeControl = sender as Control;

			LogActiveControl();

			// On custom-format screens, the Edit commands stay disabled whatever control has
			// focus.
			if (CurrentScreenIsCustomFormatScreen()) {
				DisableEditCommands();
				return;
			}
			
			bool enableEdit = false;
			if (_activeControl != null) {
				Type control = _activeControl.GetType();
				// Matches any public method with one of these names, whatever its parameters. The
				// timer then decides each command separately on its ticks.
				enableEdit = control.GetMethods().Any(methodInfo => 
					   methodInfo.Name == "Undo"
					|| methodInfo.Name == "Cut"
					|| methodInfo.Name == "Copy"
					|| methodInfo.Name == "Paste");
			}
			if (enableEdit) {
				_editMenuTimer.Start();
			} else {
				DisableEditCommands();
			}
		}

		private void EditMenuTimer_Tick(object sender, EventArgs e) {
			// The timer stops itself when the control is gone. A disabled control counts as not
			// editing. A control with no IsInEditMode property counts as editing.
			if (_activeControl == null || _activeControl.IsDisposed) {
				_editMenuTimer.Stop();
				return;
			}

			bool inEditMode;
			Type control = _activeControl.GetType();
			if (_activeControl.Enabled) {
				PropertyInfo isInEditModeProperty = control.GetProperty("IsInEditMode", Type.EmptyTypes);
				inEditMode = isInEditModeProperty == null || (bool)isInEditModeProperty.GetValue(_activeControl, null);
			} else {
				inEditMode = false;
			}

			if (inEditMode) {
				PropertyInfo readOnlyProperty = control.GetProperty("ReadOnly", Type.EmptyTypes);
				PropertyInfo selectionLength = control.GetProperty("SelectionLength", Type.EmptyTypes);
				MethodInfo undoMethod = control.GetMethod("Undo", Type.EmptyTypes);
				MethodInfo cutMethod = control.GetMethod("Cut", Type.EmptyTypes);
				MethodInfo copyMethod = control.GetMethod("Copy", Type.EmptyTypes);
				MethodInfo pasteMethod = control.GetMethod("Paste", Type.EmptyTypes);

				// Defaults matter here. Without a ReadOnly property the control counts as
				// read-only, so Undo, Cut and Paste stay off, while Copy ignores ReadOnly. Without
				// SelectionLength the length is 0, so Cut and Copy stay off. Example: an editable
				// box with 3 characters selected and text on the clipboard enables Cut, Copy and
				// Paste.
				bool readOnly = true;
				if (readOnlyProperty != null) {
					readOnly = Convert.ToBoolean(readOnlyProperty.GetValue(_activeControl, null), CultureInfo.InvariantCulture);
				}

				int selectLength = 0;
				if (selectionLength != null) {
					selectLength = Convert.ToInt32(selectionLength.GetValue(_activeControl, null), CultureInfo.InvariantCulture);
				}

				if (undoMethod != null && !readOnly) {
					// A CanUndo property is preferred, then a CanUndo method. If the control has
					// neither, Undo is disabled.
					PropertyInfo canUndoProperty = control.GetProperty("CanUndo", Type.EmptyTypes);
					if (canUndoProperty == null) {
						MethodInfo canUndoMethod = control.GetMethod("CanUndo", Type.EmptyTypes);
						if(canUndoMethod == null) {
							_menuUltraToolbarsManager.Tools["EditUndo"].SharedProps.Enabled = false;
						} else {
							_menuUltraToolbarsManager.Tools["EditUndo"].SharedProps.Enabled = (bool)canUndoMethod.Invoke(_activeControl, null);
						}
					} else {
						_menuUltraToolbarsManager.Tools["EditUndo"].SharedProps.Enabled = (bool)canUndoProperty.GetValue(_activeControl, null);
					}
				} else {
					_menuUltraToolbarsManager.Tools["EditUndo"].SharedProps.Enabled = false;
				}

				if (cutMethod != null && !readOnly) {
					_menuUltraToolbarsManager.Tools["EditCut"].SharedProps.Enabled = (selectLength > 0);
				} else {
					_menuUltraToolbarsManager.Tools["EditCut"].SharedProps.Enabled = false;
				}

				if (copyMethod != null) {
					_menuUltraToolbarsManager.Tools["EditCopy"].SharedProps.Enabled = (selectLength > 0);
				} else {
					_menuUltraToolbarsManager.Tools["EditCopy"].SharedProps.Enabled = false;
				}

				if (pasteMethod != null && !readOnly) {
					// Paste requires string data on the clipboard. A clipboard failure is
					// swallowed, leaving Paste in its previous state.
					try {
						System.Windows.Forms.IDataObject d = System.Windows.Forms.Clipboard.GetDataObject();
						_menuUltraToolbarsManager.Tools["EditPaste"].SharedProps.Enabled = (d != null && d.GetDataPresent(typeof (string)));
					} catch {}
				} else {
					_menuUltraToolbarsManager.Tools["EditPaste"].SharedProps.Enabled = false;
				}
			} else {
				DisableEditCommands();
			}
		}

		private void ToggleNavigatorVisibility(bool hidden) {
			Control parent = _navigatorUltraExplorerBar.Parent;
			// Layout is suspended while the setting is saved, visibility changes and the border is
			// adjusted, so the parent lays out only once.
			parent.SuspendLayout();

			ClientSettings.Instance.CurrentStaffSettings.NavigatorSettings.Hidden = hidden;
			_navigatorUltraExplorerBar.Visible = !hidden;
			CheckScreenPanelBorder();

			parent.ResumeLayout();
		}

		private void CheckScreenPanelBorder() {
			// Padding and the splitter appear only when the navigator is visible and a screen is
			// shown.
			if (_navigatorUltraExplorerBar.Visible && _screenContainerPanel.CurrentScreen != null) {
				_screenPanel.DockPadding.Left = 4;
				_navigatorSplitter.Visible = true;
			} else {
				_screenPanel.DockPadding.Left = 0;
				_navigatorSplitter.Visible = false;
			}
		}
		#endregion

		#region Event Handlers		
		private void _notifyIcon_DoubleClick(object sender, EventArgs e) {
			// With no firm open, a warning is shown. Otherwise the timers form is created on first
			// use, and created again after disposal, before its detail view is toggled.
			if (ServiceManager.IsCurrentDataServiceNull()) {
				MessageBox.Show(null, MainStrings.MainApp__NotifyIcon_DoubleClick_ErrorPrompt,
				                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			} else {
				if (_timersForm == null || _timersForm.IsDisposed) {
					_timersForm = new TimerPopupForm();
					_timersForm.ScreenContainerPanel = _screenContainerPanel;
				}
				_timersForm.ToggleDetailView();
			}
		}
		#endregion
	}
}
