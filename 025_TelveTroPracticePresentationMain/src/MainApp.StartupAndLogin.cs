/*
 * Runs the main window's startup. It restores the saved window bounds and shows only the
 * logged-out menu tools, then configures the desktop authenticator from config keys, license data
 * and brand. It then logs on to a firm and installs that firm's data service before opening the
 * firm. OldStart performs these steps in order. InstallNewGlobalDataService replaces both the
 * process-wide data service and the work item's ICommonDataService registration.
 * GetLongConfigValue limits timeout values read from the config file to the range allowed by the
 * built-in defaults, and theme changes are routed to a colour refresh.
 */
using Infragistics.Win.UltraWinToolbars;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.SpellCheck;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.Shell;
using TelveTro.Practice.Presentation.OpenFirm;
using TelveTro.Practice.Presentation.Properties;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Server;
using System.Drawing;
using TelveTro.Common.License;
using TelveTro.Common.Office;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.WinForms;
using TelveTro.Practice.Resources;
using CyvaVio.Authenticator.Desktop;

namespace TelveTro.Practice.Presentation.Main
{
    public sealed partial class MainApp : MainForm, IToolBarsProvider
    {
        /// <summary>
        /// Hides the main toolbar and every tool except the listed file, help and debug keys. For
        /// those keys, ToolAvailable decides both visibility and enabled state, given a null second
        /// argument and the current license.
        /// </summary>
        private void DisplayLoggedOutMenus()
        {
            var licenseData = (PracticeLicenseData) LicenseService.CurrentLicenseService.GetLicense();
            //Attain a lock on re-doing tool states...
            var updating = _menuUltraToolbarsManager.IsUpdating;
            // Opens an update batch only when none is already open, and closes it only in that
            // case. A caller that already holds BeginUpdate therefore keeps its own batch open.
            if (!updating)
                _menuUltraToolbarsManager.BeginUpdate();
            try
            {
                _menuUltraToolbarsManager.Toolbars["MainToolBar"].Visible = false;
                foreach (ToolBase tool in _menuUltraToolbarsManager.Tools)
                {
                    switch (tool.Key)
                    {
                        case "File":
                        case "FileOpen":
                        case "FileImport":
                        case "FileImportTimeEntryData":
                        case "FileExit":
                        case "Debug":
                        case "GC":
                        case "Help":
                        case "HelpTopics":
                        case "HelpOnTheWeb":
                        case "HelpHomePage":
                        case "HelpSupport":
                        case "HelpSupportKnowledgebase":
                        case "HelpAskSupportViaEmail":
                        case "HelpAdobeReader":
                        case "HelpBulletins":
                        case "HelpAbout":
                        case "HelpEmailLogFiles":
                            // The chained assignment gives Visible and Enabled the same value, so
                            // a tool is never shown disabled or hidden but enabled.
                            tool.SharedProps.Visible = tool.SharedProps.Enabled = ToolAvailable(tool, null, licenseData);
                            break;

                        default:
                            // Every other key, including any tool not named above, is hidden and
                            // disabled while no firm is logged in.
                            tool.SharedProps.Visible = tool.SharedProps.Enabled = false;
                            break;
                    }
                }
            }
            finally
            {
                // RestoreLanguage sits in the finally block, so it runs even if ToolAvailable
                // throws. It runs before EndUpdate closes the batch.
                RestoreLanguage();
                if (!updating)
                    _menuUltraToolbarsManager.EndUpdate();
            }
        }

        // Setup application.
        public bool OldStart(Form splash)
        {
            // Returns false when logon yields nothing or firm initialization fails, and true once
            // the firm has been opened. Web, SOAP and SQL errors show a message box and are then
            // rethrown.
            try
            {
                // Spell-check dictionaries are read from the lex folder beside the executable.
                SpellCheckDialog.DefaultDataPath = Path.Combine(Application.StartupPath, "lex");

                MainAppSettings mainAppSettings = ClientSettings.Instance.MainAppSettings;
                Rectangle bounds = Bounds;
                // An empty Point or Size means nothing was saved, so the current location or size
                // is kept. The combined bounds are applied only if BoundsAreValid accepts them;
                // otherwise the form keeps its current bounds.
                if (mainAppSettings.Location.Equals(Point.Empty) == false)
                    bounds.Location = mainAppSettings.Location;
                if (mainAppSettings.Size.Equals(Size.Empty) == false)
                    bounds.Size = mainAppSettings.Size;
                if (TelveTro.Common.Controls.MultimonitorTools.BoundsAreValid(bounds))
                    Bounds = bounds;
                // The saved window state is applied whether or not the bounds were accepted.
                WindowState = mainAppSettings.WindowState;

                // check modifier keys to see if any remote firms should be checked for new data
                var remoteDatasetsOn = (ModifierKeys & Keys.Shift) == 0;

                // The main form is shown and painted before the splash is hidden and disposed, so
                // a window stays on screen throughout.
                if (!Visible)
                {
                    Show();
                    Refresh();
                }
                if (splash != null)
                {
                    splash.Hide();
                    splash.Dispose();
                }

                DisplayLoggedOutMenus();

                // Subscribes to later glossary changes, then translates once now for the current
                // terms.
                GlossaryTerms.Instance.GlossaryTermsChanged += GlossaryTermsChanged;
                PerformTranslation();

                // TR Auth Configuration
                var licenseData = (PracticeLicenseData)PracticeLicenseService.LicenseServiceInstance.GetLicense();
                // The license's firm id is formatted with the invariant culture, so the
                // authenticator gets the same string under every UI culture.
                Configure.firmId = licenseData.FirmId.ToString(CultureInfo.InvariantCulture);
                Configure.SkipInitialLoginIsVO = true;

                // AuthForceMode defaults to LICENSE and is upper-cased. Its semicolon-separated
                // flags are applied left to right, so later flags win. For example, VO;CSWEB
                // leaves all four flags false, and CSWEB;TRIAL leaves only IsTrial true. Any other
                // value, LICENSE included, reloads all four flags from the environment and
                // license, discarding flags set earlier in the list.
                var forceMode = TelveTro.Common.AppConfigFile.GetKeyData("AuthForceMode", "LICENSE").ToUpperInvariant();
                Logger.Verbose("Authentication configuration force mode=" + forceMode);

                foreach (var flagValue in forceMode.Split(';'))
                {
                    switch (flagValue.Trim())
                    {
                        case "VO":
                            Configure.IsVO = true;
                            break;
                        case "NETFIRM":
                            Configure.IsNetfirm = true;
                            break;
                        case "SOLBENOR":
                            Configure.IsSolbenor = true;
                            break;
                        case "TRIAL":
                            Configure.IsTrial = true;
                            break;
                        case "CSWEB":
                            Configure.IsVO = false;
                            Configure.IsNetfirm = false;
                            Configure.IsSolbenor = false;
                            Configure.IsTrial = false;
                            break;
                        default:
                            Configure.IsVO = ZenlelixEnvironment.ZenlelixVirtualOffice;
                            Configure.IsNetfirm = licenseData.IsPracticePortal;
                            Configure.IsSolbenor = licenseData.IsDraleRenEnabled;
                            Configure.IsTrial = licenseData.IsPracticeTrial;
                            break;
                    }
                }

                // CSWeb is logged as true only when none of the four flags is set.
                Logger.Verbose(string.Format(CultureInfo.InvariantCulture, "Authentication configuration VO={0}, NetFirm={1}, Solbenor={2}, IsTrial={3}, CSWeb={4}",
                    Configure.IsVO,
                    Configure.IsNetfirm,
                    Configure.IsSolbenor,
                    Configure.IsTrial,
                    !(Configure.IsVO || Configure.IsNetfirm || Configure.IsSolbenor || Configure.IsTrial)));

                Configure.applicationName = PracticeProductInformation.GetProductName(PracticeProductInformation.PracticeProductCode, Formatter.CurrentUICulture);
                Configure.StatusLinkVisible = true;
                // For any brand other than CS, the inactivity timeout is forced to -999 and the
                // config key is ignored. For CS, the value is read through GetLongConfigValue.
                Configure.InactivityTimeoutSeconds = BrandManager.BrandId != "CS" ? -999L : GetLongConfigValue("InactivityTimeoutSeconds", Configure.InactivityTimeoutSeconds);
                Configure.ForceLoginTimeoutSeconds = GetLongConfigValue("ForceLoginTimeoutSeconds", Configure.ForceLoginTimeoutSeconds);
                Configure.ForceLoginStillActiveSeconds = GetLongConfigValue("ForceLoginStillActiveSeconds", Configure.ForceLoginStillActiveSeconds);
                // The DT and DPM brands each set region, URL key, locale, logo, suite name,
                // application family and help link, and hide the status link. Every other brand
                // only reads AuthenticationUrl.
                if (BrandManager.BrandId == "DT")
                {
                    Configure.Region = "CA";
                    Configure.Url = TelveTro.Common.AppConfigFile.GetKeyData("AuthenticationCAUrl", Configure.Url);
                    // Any UI culture name containing fr selects fr-CA, otherwise en-CA. The logo
                    // path and help link below follow that locale.
                    Configure.Locale = Thread.CurrentThread.CurrentUICulture.Name.Contains("fr") ? "fr-CA" : "en-CA";
                    var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    Configure.ApplicationFamilyLogoPath = Configure.Locale.Contains("fr") ? baseDirectory + @"TRLogoFRCA.png" : baseDirectory + @"TRLogoENCA.png";
                    Configure.SuiteName = "SUITE PROFESSIONNELLE DT";
                    Configure.ApplicationFamily = "dtdesktop";
                    Configure.StatusLinkVisible = false;
                    Configure.HelpLinkUrl = Configure.Locale.Contains("fr") ? "https://www.cyvavio.com/fr-ca/help/account-management/cyvavio-account/two-factor-authentication-cyvavio-account.html" : "https://www.cyvavio.com/en-ca/help/account-management/cyvavio-account/two-factor-authentication-cyvavio-account.html";
                }
                else if (BrandManager.BrandId == "DPM")
                {
                    Configure.Region = "UK";
                    Configure.Url = TelveTro.Common.AppConfigFile.GetKeyData("AuthenticationUKUrl", Configure.Url);
                    Configure.Locale = "en-GB";
                    var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                    Configure.ApplicationFamilyLogoPath = baseDirectory + @"TRLogoENGB.png";
                    Configure.SuiteName = "DIGITA DESKTOP";
                    Configure.ApplicationFamily = "digitadesktop";
                    Configure.StatusLinkVisible = false;
                    Configure.HelpLinkUrl = "https://www.cyvavio.com/en-gb/help/account-management/cyvavio-account/two-factor-authentication-cyvavio-account.html";
                }
                else
                {
                    Configure.Url = TelveTro.Common.AppConfigFile.GetKeyData("AuthenticationUrl", Configure.Url);
                }

                // The callback and every setting above are assigned before Configure.Run is
                // called.
                var authEvents = new AuthEvents();
                // Configure Callback
                Configure.Callback = authEvents;

                Configure.Run();

                // The check is skipped only when SkipInitialLoginIsVO and IsVO are both true.
                // Otherwise, if the email authorized at the last login differs from
                // OpenFirmForm.LastUserEmailAuthorized, the stored credentials for that firm are
                // forgotten. The comparison ignores case and treats null as empty.
                if (!Configure.SkipInitialLoginIsVO || !Configure.IsVO)
                {
                    string firmId;
                    string userId;
                    LoginTicket lastLogin;
                    string userEmailAuthorized;
                    ClientSettings.Instance.GetLastLogin(out firmId, out userId, out lastLogin, out userEmailAuthorized);
                    if (string.Compare((OpenFirmForm.LastUserEmailAuthorized ?? ""), userEmailAuthorized, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        OpenFirmForm.ForgetLastFirmLoginCredentials(firmId);
                    }
                }

                // remoteDatasetsOn is false when Shift was held at startup. Logon returns the
                // firm's data service paired with the firm GUID.
                Tuple<AsyncDataService, string> login = OpenFirmForm.Logon(remoteDatasetsOn, this);
                if (login == null) //If we get null then we need to close down..
                    return false;

                AsyncDataService ads = login.Item1;
                string firmGuid = login.Item2;

                // The authorization is captured before the new data service is installed.
                // HandleFirmOpened receives both this value and the one read after installation.
                AuthorizationToken auth = ServiceManager.TryGetCurrentAuthorization;

                // Install new global data service.
                if (!InstallNewGlobalDataService(this, ads, SetupControl.WorkItem))
                    return false;

                HandleFirmOpened(firmGuid, ServiceManager.TryGetCurrentAuthorization, auth);

                return true;
            }
            catch (WebException)
            {
                // The bare throw rethrows the original exception with its stack after the user has
                // been told.
                MessageBox.Show(MainStrings.MainApp_OldStart_WebExceptionPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
            catch (SoapException)
            {
                MessageBox.Show(MainStrings.MainApp_OldStart_SoapExceptionPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
            catch (SqlException)
            {
                // All database errors are now passed through
                MessageBox.Show(MainStrings.MainApp_OldStart_SqlExceptionPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
            catch (Exception)
            {
                // Any other exception propagates unchanged, without a message box.
                throw;
            }
        }


        /// <summary>
        /// Install new global data service.
        /// </summary>
        /// <param name="owner">Owner of dialog if needed</param>
        /// <param name="ads">New data service to install.</param>
        /// <param name="workItem">Work item for loading services.</param>
        private static bool InstallNewGlobalDataService(IWin32Window owner, IDataService ads, WorkItem workItem)
        {
            // Logs out a previous authorization only when its string differs from the new
            // service's. If the strings are the same, the session is kept.
            AuthorizationToken previousAuth = ServiceManager.TryGetCurrentAuthorization;
            if(previousAuth != null && previousAuth.AuthorizationString != ads.Authorization.AuthorizationString)
                ServiceManager.CurrentSecurityService.Logout(previousAuth.AuthorizationString);
            ServiceManager.CurrentDataService = ads;
            // Removing the old registration before adding the new one leaves the work item holding
            // only the new service.
            workItem.Services.Remove<ICommonDataService>();
            workItem.Services.Add<ICommonDataService>(ads);
            FirmInitializer firmInit = new FirmInitializer(ServiceManager.CurrentDataService, owner);
            // The result of FirmInitializer.Initialize decides whether OldStart carries on to open
            // the firm.
            bool _InstallOkay = firmInit.Initialize();
            return _InstallOkay;
        }

        /// <summary>
        /// Reads keyName from the config file, passing the default as an invariant string. Values
        /// that fail to parse, are not positive or exceed the default all fall back to the default,
        /// so the config can only shorten a timeout. For example, with a default of 3600, a value
        /// of 600 gives 600, while 7200, 0 or abc each give 3600.
        /// </summary>
        private static long GetLongConfigValue(string keyName, long defaultValue)
        {
            long defaultFromConfig;
            if (!long.TryParse(TelveTro.Common.AppConfigFile.GetKeyData(keyName, defaultValue
                .ToString(CultureInfo.InvariantCulture)),
                NumberStyles.Integer,
                CultureInfo.InvariantCulture,
                out defaultFromConfig))
            {
                defaultFromConfig = defaultValue;
            }
            if (defaultFromConfig <= 0 ||
                defaultFromConfig > defaultValue)
            {
                defaultFromConfig = defaultValue;
            }
            return defaultFromConfig;
        }

        /// <summary>
        /// Recolouring is done entirely by RefreshColors.
        /// </summary>
        private void RethemeControls()
        {
            RefreshColors();
        }

        /// <summary>
        /// Each theme change leads to a full colour refresh through RethemeControls.
        /// </summary>
        private void XPThemes_ThemeChanged(object sender, EventArgs e)
        {
            RethemeControls();
        }
    }
}
