/*
 * Manages the main form's display language, its number-format culture, and which menu, toolbar and
 * explorer-bar tools are shown or enabled. ChangeLanguage settles on a supported culture, sets
 * which change-language entries appear and which gets Ctrl+L, stores the choice when one was
 * passed in, applies it to the formatter, thread, glossary and control strings, and then sets up
 * help per brand. The availability passes ask _menuTools about each key using the current
 * privileges and license, and a missing answer counts as available. Divider placement depends on
 * InstanceProps.Tag: SaveIsFirstInGroupTools copies each tool's IsFirstInGroup into Tag, and
 * UpdateMenu and UpdateFirstInGroup read those flags back to move each divider onto the first
 * visible tool of its group.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.Shell;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Infolets.ReportBased;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;
using TelveTro.Practice.Reports;
using CyvaVio.Authenticator.Desktop;
using AppConfigFile = TelveTro.Common.AppConfigFile;

namespace TelveTro.Practice.Presentation.Main {
    public sealed partial class MainApp : MainForm, IToolBarsProvider {

        /// <summary>
        /// A null or empty argument means keep the current UI culture and do not persist it. Either
        /// way, the name is passed through BrandManager.GetSupportedLanguage, with the current
        /// formatting culture as the second input, so every later step uses a culture the brand
        /// supports.
        /// </summary>
        private void ChangeLanguage(string language) {
            var save = !string.IsNullOrEmpty(language);
            if (!save) language = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            var ci = BrandManager.GetSupportedLanguage(language, Thread.CurrentThread.CurrentCulture.Name);
            language = ci.Name;
            var toolbars = _menuUltraToolbarsManager.Tools;
            var toolsVisible = ToolAvailability.LanguageSelectionAllowed();
            // Each flag is true only when that language is not the active one, language selection
            // is allowed, and the brand lists it. Example: when fr-CA is active and en-US is
            // supported and allowed, the English entry is shown with Ctrl+L and the French entry
            // is hidden.
            var showEnglishChange = (language != "en-US" && toolsVisible && BrandManager.SupportedLanguages.Any(c => c.Name == "en-US"));
            var showFrenchChange = (language != "fr-CA" && toolsVisible && BrandManager.SupportedLanguages.Any(c => c.Name == "fr-CA"));
            var showHebrewChange = (language != "he-IL" && toolsVisible && BrandManager.SupportedLanguages.Any(c => c.Name == "he-IL"));
            var showEnglishUKChange = (language != "en-GB" && toolsVisible && BrandManager.SupportedLanguages.Any(c => c.Name == "en-GB"));

            var toolUsEng = toolbars["FileChangeTo|en-US"];
            toolUsEng.SharedProps.Visible = showEnglishChange;
            toolUsEng.SharedProps.Enabled = showEnglishChange;
            toolUsEng.SharedProps.Shortcut = showEnglishChange ? Shortcut.CtrlL : Shortcut.None;

            var toolCanFr = toolbars["FileChangeTo|fr-CA"];
            toolCanFr.SharedProps.Visible = showFrenchChange;
            toolCanFr.SharedProps.Enabled = showFrenchChange;

            var fileMenu = (PopupMenuTool)toolbars["File"];
            var toolCanFrMenu = fileMenu.Tools["FileChangeTo|fr-CA"];
            // Ctrl+L goes to English when English is shown. Otherwise it goes to the French menu
            // entry when Hebrew is also hidden, and to Hebrew when Hebrew is shown. Example: with
            // en-US active and he-IL unsupported, French receives the shortcut.
            toolCanFrMenu.SharedProps.Shortcut = !showEnglishChange && !showHebrewChange ? Shortcut.CtrlL : Shortcut.None;
            if (toolCanFrMenu.InstanceProps != null) {
                // With English hidden, French becomes the first language entry, so it takes the
                // divider that English would otherwise carry.
                toolCanFrMenu.InstanceProps.IsFirstInGroup = !showEnglishChange;
            }
            
            var toolIrael = toolbars["FileChangeTo|he-IL"];
            toolIrael.SharedProps.Visible = showHebrewChange;
            toolIrael.SharedProps.Enabled = showHebrewChange;
            toolIrael.SharedProps.Shortcut = !showEnglishChange && showHebrewChange ? Shortcut.CtrlL : Shortcut.None;

            var toolUk = toolbars["FileChangeTo|en-GB"];
            toolUk.SharedProps.Visible = showEnglishUKChange;
            toolUk.SharedProps.Enabled = showEnglishUKChange;

            // Only an explicit argument is written to the client settings; a call that falls back
            // to the thread's UI culture leaves the stored language alone.
            if (save) {
                ClientSettings.Instance.MainAppSettings.Language = ci.Name;
            }

            // The formatter, the thread, the glossary and the control strings each get the same
            // resolved culture, so text produced by any of them matches.
            Formatter.InitializeCurrentUICulture(new LanguageProvider(() => ci).Language);
            Thread.CurrentThread.CurrentUICulture = ci;
            GlossaryTerms.Instance.CurrentUICulture = ci;

            InfragisticsStringTranslator.CustomizeStrings(ci, false);

            // The help locale is chosen per brand. For DT, any French culture selects fr-CA and
            // every other culture selects en-CA. Each branch reads the same HelpUrl config key and
            // falls back to its own default address only when that key is absent.
            if (BrandManager.BrandId == "DT") {
                if (ci.TwoLetterISOLanguageName == "fr") {
                    Configure.Locale = "fr-CA";
                    ZenlelixHelp.Default.Configure(new Uri(AppConfigFile.GetKeyData("HelpUrl", "https://help.example/fr-ca/help/dt-practice")));
                } else {
                    Configure.Locale = "en-CA";
                    ZenlelixHelp.Default.Configure(new Uri(AppConfigFile.GetKeyData("HelpUrl", "https://help.example/en-ca/help/dt-practice")));
                }
            } else if (BrandManager.BrandId == "DPM") {
                ZenlelixHelp.Default.Configure(new Uri(AppConfigFile.GetKeyData("HelpUrl", "https://help.example/en-gb/help/digita-practice-advanced/")));
            } else {
                ZenlelixHelp.Default.Configure(new Uri(AppConfigFile.GetKeyData("HelpUrl", "https://help.example/en-us/help/practice-cs/")));
            }
        }

        /// <summary>
        /// Without a current authorization this does nothing. The first run snapshots a clone of
        /// the formatter's culture, and every later run starts from that snapshot rather than from
        /// a culture that was already adjusted.
        /// </summary>
        private void InitializeFormatCulture() {
            if (ServiceManager.TryGetCurrentAuthorization == null) {
                return;
            }
            if (_originalCurrentCulture == null) {
                _originalCurrentCulture = (CultureInfo) Formatter.CurrentCulture.Clone();
            }
            CultureInfo ci;
            // For the he-IL UI culture, the formatting culture is built from fr-CA with its
            // number, currency and percent symbols, separators, digit counts and negative patterns
            // replaced by the values set below.
            if (Formatter.CurrentUICulture.Name == "he-IL") {
                ci = new CultureInfo("fr-CA");
                var format = ci.NumberFormat;
                format.CurrencySymbol = "Ś";
                format.PercentSymbol = "ƥ";             
                format.CurrencyDecimalSeparator = ",";
                format.CurrencyGroupSeparator = ".";
                format.CurrencyDecimalDigits = 1;
                format.CurrencyNegativePattern = 0;
                format.NumberDecimalSeparator = ",";
                format.NumberGroupSeparator = ".";
                format.NumberDecimalDigits = 10;
                format.NumberNegativePattern = 4;
                format.PercentDecimalSeparator = ",";
                format.PercentGroupSeparator = ".";
                format.PercentDecimalDigits = 10;
                format.PercentNegativePattern = 5; 
            } else {
                // Any other UI culture uses the snapshot, changed in place. The currency symbol
                // comes from firm settings. The currency decimal digits come from firm settings
                // only in debug mode and are fixed at 2 otherwise. The output format manager is
                // then reset.
                ci = _originalCurrentCulture;
                var format = _originalCurrentCulture.NumberFormat;
                var firmSettings = FirmSettings.Instance;
                format.CurrencySymbol = firmSettings.CurrencySymbol;
                format.CurrencyDecimalDigits = ProgramInitializationHelpers.InDebugMode() ? firmSettings.CurrencyDecimalDigits : 2;
                CurrentCulture.ResetOutputFormatManager();
            }
            Formatter.InitializeCurrentCulture(ci);
            // The formatter receives ci itself, while the thread gets a read-only wrapper, so code
            // running on the thread cannot change its number format.
            Thread.CurrentThread.CurrentCulture = CultureInfo.ReadOnly(ci);
        }

        /// <summary>
        /// The saved language, when it is non-empty, goes through ChangeLanguage's explicit path
        /// and is therefore written back to the settings.
        /// </summary>
        private void RestoreLanguage() {
            ChangeLanguage(ProgramInitializationHelpers.DetermineSavedLanguage());
        }

        /// <summary>
        /// Checks the state button that matches the saved list pane dock position. Any position
        /// other than Left, Top, Right or Bottom leaves every button as it was.
        /// </summary>
        private void LoadListPaneSettings() {
            var staffSettings = ClientSettings.Instance.CurrentStaffSettings;
            _currentListPanePosition = staffSettings.ListPaneSettings.ListPanePosition;
            StateButtonTool tool = null;
            if (_currentListPanePosition == DockStyle.Left) {
                tool = (StateButtonTool)_menuUltraToolbarsManager.Tools["ViewListPane_Left"];
            } else if (_currentListPanePosition == DockStyle.Top) {
                tool = (StateButtonTool)_menuUltraToolbarsManager.Tools["ViewListPane_Top"];
            } else if (_currentListPanePosition == DockStyle.Right) {
                tool = (StateButtonTool)_menuUltraToolbarsManager.Tools["ViewListPane_Right"];
            } else if (_currentListPanePosition == DockStyle.Bottom) {
                tool = (StateButtonTool)_menuUltraToolbarsManager.Tools["ViewListPane_Bottom"];
            }
            if (tool != null) tool.Checked = true;
        }

        /// <summary>
        /// A null result from _menuTools means there is no rule for the key, so the tool counts as
        /// available by default.
        /// </summary>
        private bool ToolAvailable(string toolKey, PrivilegesBase privileges, PracticeLicenseData license) {
            var available = _menuTools.Available(toolKey, privileges, license);
            return available == null || available.Value;
        }

        /// <summary>
        /// A popup menu counts as available when at least one descendant is, checked recursively. A
        /// popup with no children returns false, because Any over an empty set is false.
        /// </summary>
        private bool ToolAvailable(ToolBase tool, PrivilegesBase privileges, PracticeLicenseData license) {
            if (tool is PopupMenuTool popupMenu) {
                return popupMenu.Tools.Cast<ToolBase>().Any(child => ToolAvailable(child, privileges, license));
            }
            var available = _menuTools.Available(tool.Key, privileges, license);
            return available == null || available.Value;
        }

        /// <summary>Update the available explorer bar items.</summary>
        private void UpdateExplorerBar() {
            var privileges = ServiceManager.CurrentAuthorization.Privileges;
            var license = ServiceManager.CurrentDataService.License;
            // Items with an empty key act as separators. A separator is shown only if some item
            // between it and the next separator is available. Example: [A unavailable, sep1, B
            // available, C unavailable, sep2, D unavailable] gives sep1 shown, sep2 hidden, and
            // the group shown. Items before the first separator affect the group but no separator.
            foreach (var group in _navigatorUltraExplorerBar.Groups) {
                var groupAvailable = false;
                var itemsAvailable = false;
                UltraExplorerBarItem lastSeparator = null;

                // subitems are grouped by separators. if any in the group is used, then the separator and all in the group are used.
                foreach (var item in group.Items) {
                    if (item.Key.Length <= 0) {
                        if (lastSeparator != null) {
                            lastSeparator.Visible = itemsAvailable;
                        }
                        lastSeparator = item;
                        itemsAvailable = false;
                    } else {
                        var itemAvailable = ToolAvailable(item.Key, privileges, license);
                        item.Visible = itemAvailable;
                        groupAvailable |= itemAvailable;
                        itemsAvailable |= itemAvailable;
                    }
                }

                // The section after the final separator has no separator following it, so that
                // section is settled here, after the loop.
                if (lastSeparator != null) {
                    lastSeparator.Visible = itemsAvailable;
                }

                // A group is hidden when none of its keyed items are available.
                group.Visible = groupAvailable;
            }

        }

        /// <summary>Update the available menus and their items.</summary>
        private void UpdateMenu(ToolsCollectionBase tools) {
            // first carries a pending divider forward. A tool whose Tag holds true opens a group,
            // and the next visible tool receives IsFirstInGroup while other visible tools get
            // false. Example: X has Tag true but is hidden and Y is visible, so Y gets the
            // divider.
            var first = false;

            var privileges = ServiceManager.CurrentAuthorization.Privileges;
            var license = ServiceManager.CurrentDataService.License;
            foreach (var tool in tools) {
                switch (tool.Key) {
                    // These keys skip the availability check. The language entries are hidden
                    // here, and only ChangeLanguage shows them again.
                    case "FileExportInvoiceStatementFormats":
						tool.SharedProps.Visible = false;
						tool.SharedProps.Enabled = false;
                        break;
                    case "FilePrint":
						tool.SharedProps.Visible = false;
						tool.SharedProps.Enabled = false;
						break;
                    case "FileChangeTo|en-US":
                    case "FileChangeTo|fr-CA":
                    case "FileChangeTo|he-IL":
                    case "FileChangeTo|en-GB":
						tool.SharedProps.Visible = false;
						tool.SharedProps.Enabled = false;
						break;
                    case "EditCustomFieldview":
						tool.SharedProps.Enabled = false;
						break;
                    case "ActionsSyncOutlookContacts":
                        // Enabled follows Visible, so a hidden sync tool cannot be triggered, for
                        // example through a shortcut.
                        tool.SharedProps.Visible = ContactSyncButtonVisible();
                        tool.SharedProps.Enabled = tool.SharedProps.Visible;
                        break;
                    case "ActionsSyncDatasharing":
                        tool.SharedProps.Visible = DataSharingSyncButtonVisible();
                        tool.SharedProps.Enabled = tool.SharedProps.Visible;
                        break;
                    // The list pane parent is always shown but disabled.
                    case "ViewListPane":
                        tool.SharedProps.Visible = true;
                        tool.SharedProps.Enabled = false;
                        break;
                    default:
						var available = ToolAvailable(tool, privileges, license);
						tool.SharedProps.Visible = available;
						tool.SharedProps.Enabled = available;
						break;
				}

                if (tool.InstanceProps != null && tool.InstanceProps.Tag is bool && (bool) tool.InstanceProps.Tag) {
                    first = true;
                }

                if (tool.SharedProps.Visible && tool.InstanceProps != null) {
                    tool.InstanceProps.IsFirstInGroup = first;
                    if (first) {
                        first = false;
                    }
                }

                // Each nested popup gets its own first flag, because the recursive call starts
                // with a fresh local.
                if (tool is PopupMenuTool popTool) {
                    UpdateMenu(popTool.Tools);
                }
            }
        }


        /// <summary>
        /// The main menu and the notify icon menu are updated first, then the two popups named in
        /// the comment. The elapsed time is logged with the invariant culture, so the custom number
        /// format set for the thread does not change the log text.
        /// </summary>
        private void UpdateMenus() {
            
            var timerStopwatch = Stopwatch.StartNew();

            UpdateMenu(_menuUltraToolbarsManager.Toolbars["MainMenu"].Tools);
            UpdateMenu(_menuUltraToolbarsManager.Toolbars["NotifyIcon"].Tools);

            // Since the tools are shared, these need separate calls
            UpdateMenu(((PopupMenuTool)_menuUltraToolbarsManager.Tools["ActionsAddMenu"]).Tools);
            UpdateMenu(((PopupMenuTool)_menuUltraToolbarsManager.Tools["SyncPopupMenu"]).Tools);

            timerStopwatch.Stop();
            Logger.Info("UpdateMenus took " + timerStopwatch.ElapsedMilliseconds.ToString(CultureInfo.InvariantCulture) + " ms.");
        }


        /// <summary>
        /// The toolbar itself is always shown. Tools in the Calendar category are hidden and
        /// disabled before any key check. For every other tool, Enabled is set to match Visible.
        /// Dividers are recomputed at the end, because visibility changed.
        /// </summary>
        private void UpdateMainToolBar() {
            var toolbar = _menuUltraToolbarsManager.Toolbars["MainToolBar"];
            var privileges = ServiceManager.CurrentAuthorization.Privileges;
            var license = ServiceManager.CurrentDataService.License;
            toolbar.Visible = true;
            foreach (var tool in toolbar.Tools) {
                if (tool.SharedProps.Category == "Calendar") {
                    tool.SharedProps.Visible = false;
                    tool.SharedProps.Enabled = false;
                    continue;
                }
                switch (tool.Key) {
                    case "ActionsSync":
                        tool.SharedProps.Visible = SyncButtonVisible();
                    break;
                    case "ToolsFileCabinetCS":
                        tool.SharedProps.Visible = FileCabinet.ReadAccessAvailable;
                    break;
                    case "ToolsRemoteEntryExport":
                        // Remote entry export is shown only when the disconnected data source file
                        // exists, the current database is not itself disconnected, and the user
                        // preference is on.
                        tool.SharedProps.Visible = DisconnectedDataSourceExists() && !ServiceManager.CurrentAuthorization.IsDisconnectedDatabase() && UserPreferences.Instance.EntryRemoteTimeEntryEnabled;
                    break;
                    default:
                        tool.SharedProps.Visible = ToolAvailable(tool, privileges, license);
                    break;
                }
                tool.SharedProps.Enabled = tool.SharedProps.Visible;
            }
            
            UpdateFirstInGroup(toolbar.Tools);
        }

        /// <summary>
        /// Only checks that the file exists in the local common app data folder; its contents are
        /// not read.
        /// </summary>
        internal static bool DisconnectedDataSourceExists() {
            const string fileName = "DisconnectedDataSource.xml";
            var path = Path.Combine(AppConfigFile.LocalCommonAppDataPath, fileName);
            return System.IO.File.Exists(path);
        }

        /// <summary>
        /// The combined sync button is shown when either the contact sync or the data-sharing sync
        /// button would be.
        /// </summary>
        private static bool SyncButtonVisible() {
            return ContactSyncButtonVisible() || DataSharingSyncButtonVisible();
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the contact monitor is not queried when Outlook is
        /// unavailable.
        /// </summary>
        private static bool ContactSyncButtonVisible() {
            return OutlookAvailable()
                && ContactSynchronizationMonitor.Instance.ContactSyncEnabled
                && ContactSynchronizationMonitor.Instance.OutlookFolderSpecified;
        }

        private static bool DataSharingSyncButtonVisible() {
            return BrandManager.BrandId == "CS"
                && DatasharingService.Enabled;
        }

        /// <summary>
        /// Applies the same divider logic as UpdateMenu, recursing into popups, but does not change
        /// any visibility.
        /// </summary>
        private static void UpdateFirstInGroup(ToolsCollectionBase tools) {
            var first = false;
            foreach (var tool in tools) {
                if (tool.InstanceProps != null && tool.InstanceProps.Tag is bool && (bool)tool.InstanceProps.Tag) {
                    first = true;
                }
                if (tool.SharedProps.Visible && tool.InstanceProps != null) {
                    tool.InstanceProps.IsFirstInGroup = first;
                    if (first) {
                        first = false;
                    }
                }
                if (tool is PopupMenuTool popTool) {
                    UpdateFirstInGroup(popTool.Tools);
                }
            }
        }

        /// <summary>
        /// An empty key leaves the button unchanged. Otherwise the button copies the tool's small
        /// image and caption, and its Tag keeps the key.
        /// </summary>
        private void UpdateInteractionAddButton(string toolKey) {
            if (!string.IsNullOrEmpty(toolKey)) {
                var tool = _menuUltraToolbarsManager.Tools[toolKey];

                _addInteractionsUltraDropDownButton.Tag = toolKey;
                _addInteractionsUltraDropDownButton.Appearance.Image = tool.SharedProps.AppearancesSmall.Appearance.Image;
                _toolTip.SetToolTip(_addInteractionsUltraDropDownButton, tool.SharedProps.Caption);
            }
        }

        /// <summary>
        /// Returns the key of the first visible tool in the add menu, or an empty string when none
        /// is visible; UpdateInteractionAddButton ignores the empty string.
        /// </summary>
        private string FindFirstEnabledAddButton() {
            var tools = ((PopupMenuTool)_menuUltraToolbarsManager.Tools["ActionsAddMenu"]).Tools;
            foreach (var tool in tools) {
                if (tool.SharedProps.Visible) {
                    return tool.Key;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Overwrites each tool's Tag with its current IsFirstInGroup as a boolean, which is the
        /// flag the update passes later read to place dividers.
        /// </summary>
        private static void SaveIsFirstInGroup(ToolsCollectionBase tools) {
            foreach (var tool in tools) {
                if (tool.InstanceProps != null) {
                    tool.InstanceProps.Tag = tool.InstanceProps.IsFirstInGroup;
                }
                if (tool is PopupMenuTool popTool) {
                    SaveIsFirstInGroup(popTool.Tools);
                }
            }
        }

        /// <summary>
        /// The add menu's tools are saved in a separate call, in the same way that UpdateMenus
        /// updates them separately.
        /// </summary>
        private void SaveIsFirstInGroupTools() {

            foreach (var toolbar in _menuUltraToolbarsManager.Toolbars) {
				SaveIsFirstInGroup(toolbar.Tools);

            }
			SaveIsFirstInGroup(((PopupMenuTool)_menuUltraToolbarsManager.Tools["ActionsAddMenu"]).Tools);
        }

        /// <summary>
        /// Detaches the firm-level event handlers so events from the closed firm are no longer
        /// handled. Contact sync is shut down, and its last slow sync time cleared, only when
        /// Outlook is installed. UpdateText runs a second time after default glossary terms are
        /// switched on, so the text reflects those terms.
        /// </summary>
        private void HandleFirmClosed() {
            FirmSettings.FirmSettingsChanged -= firmSettings_FirmSettingsChanged;
            DatasharingService.EnabledChanged -= DataSharingService_EnabledChanged;
            CustomFieldviewManager.Instance.ActiveControlChanged -= CustomFieldviewManager_ActiveControlChanged;

            if (OutlookManager.IsOutlookInstalled) {
                ContactSynchronizationMonitor.Instance.Shutdown();
                ContactSynchronizationMonitor.Instance.LastSlowSyncUtc = null;
            }
            PortletDataSourceProvider.ProviderInstance.DataService = null;
            UpdateText();
            UpdateHistory();
            UpdateCurrentScreen();
            UpdateCurrentLogin();
            UpdateCurrentPeriod();
            SetBackupWarning(null);
            _navigatorUltraExplorerBar.Visible = false;
            CheckScreenPanelBorder();
            UpdateReportDesignTools(null);
            DisplayLoggedOutMenus();
            GlossaryTerms.Instance.UseDefaultTerms = true;
            UpdateText();
            PerformTranslation();
        }

    }
}
