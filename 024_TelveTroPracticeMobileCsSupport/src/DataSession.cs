/*
 * Opens an authenticated Practice CS data session for the mobile client, holding one data service
 * per supported language. A constructor takes paths either from the app configuration files or, in
 * the VO case, from the given firm data folder. It then sets brand and language, finds exactly one
 * firm database whose catalog and server match, and logs in once per supported language. Firm
 * lists fetched from the security service are cached statically per firm ID for five minutes.
 * Dispose logs out each data service, and GetDataService picks the service for a culture, falling
 * back to a supported language.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.License;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Online;
using CyvaVio.MobileCs.Common;

using Log = TelveTro.Common.Log.Logger;

namespace TelveTro.PracticeMobileCs.Support
{
    public class DataSession : IDisposable
    {
        /// <summary>
        /// Cached firm list DataSet and the UTC time after which it is discarded.
        /// </summary>
        private class FirmInfo
        {
            public DataSet FirmInformation;
            public DateTime ExpirationTime;
        }

        /// <summary>
        /// Shared by all sessions in the process and keyed by license firm ID; every read and write
        /// takes dictionaryLock.
        /// </summary>
        private static readonly IDictionary<int, FirmInfo> firmInfoCache = new Dictionary<int, FirmInfo>();
        private static readonly object dictionaryLock = new object();

        private bool _disposed;

        private readonly Disposable _sentry;
        private readonly string _firmDataPath;
        private string _networkInstallationPath;
        private string _appDataPath;

        private PrcsDatasourceConfiguration m_DatasourceConfiguration;
        public PrcsDatasourceConfiguration DatasourceConfiguration
        {
            get
            {
                return m_DatasourceConfiguration;
            }
            private set
            {
                m_DatasourceConfiguration = value;
            }
        }

        /// <summary>
        /// One data service per supported language, keyed by CultureInfo.Name, filled during
        /// Initialize and logged out in Dispose.
        /// </summary>
        private readonly IDictionary<string, IDataService> _dataServices = new Dictionary<string, IDataService>();

        // This constructor is used for MobileCs
        public DataSession(PrcsDatasourceConfiguration configuration, string catalogPrefix, string applicationName)
        {
            DatasourceConfiguration = configuration;
            Initialize(configuration.ServerName, 
                        catalogPrefix, 
                        configuration.CatalogName, 
                        configuration.StaffId,
                        configuration.StaffPassword, configuration.BrandId, configuration.Language.Name, configuration.AllowSchemaUpdates, applicationName, false);
            // The sentry is created only after Initialize returns, so a failed login leaves none
            // to dispose.
            _sentry = new Disposable();
        }

        //This constructor is called when MobileCs is installed on a VO custom server and it will use far less registry or settings files to configure
        public DataSession(string networkInstallationPath, string firmDataPath, PrcsDatasourceConfiguration configuration, string catalogPrefix, string applicationName)
        {
            DatasourceConfiguration = configuration;
            // These paths must be set before Initialize, whose VO branch derives the license and
            // app data folders from _firmDataPath and passes _networkInstallationPath to the
            // connection manager.
            _firmDataPath = firmDataPath;
            _networkInstallationPath = networkInstallationPath + @"\Practice CS";

            Initialize(configuration.ServerName,
                        catalogPrefix,
                        configuration.CatalogName,
                        configuration.StaffId,
                        configuration.StaffPassword, configuration.BrandId, configuration.Language.Name, configuration.AllowSchemaUpdates, applicationName, true);
            _sentry = new Disposable();
        }

        /// <summary>
        /// Returns the cached firm list, or null when none is cached or the entry has expired; an
        /// expired entry is removed so the next session fetches and caches a fresh one.
        /// </summary>
        private static DataSet GetFirmInfo(int firmId)
        {
            lock (dictionaryLock)
            {
                if (firmInfoCache.TryGetValue(firmId, out var firmInfo))
                {
                    if (DateTime.UtcNow > firmInfo.ExpirationTime)
                    {
                        firmInfoCache.Remove(firmId);
                        return null;
                    }
                    return firmInfo.FirmInformation;
                }
            }
            return null;
        }

        private static IEnumerable<Type> StringResourceTypes => new[]
        {
            typeof(CommonStrings),
            typeof(TelveTro.Common.DataAccess.SqlServer.SqlServerStrings),
            typeof(DataServiceStrings),
            typeof(TelveTro.Common.Settings.SettingsStrings),
            typeof(MobileCsAddInStrings)
        };

        /// <summary>
        /// Maps each brand ID to the name of its brand string resource, used when the brand manager
        /// is initialized.
        /// </summary>
        private static Dictionary<string, string> BrandIdToResourceFileMap => new Dictionary<string, string>
        {
            {"CS", "TelveTro.PracticeMobileCs.Support.PracticeCSBrandStrings"},
            {"DT", "TelveTro.PracticeMobileCs.Support.DTPracticeBrandStrings"},
            {"DPM", "TelveTro.PracticeMobileCs.Support.DigitaPMBrandStrings"}
        };

        /// <summary>
        /// Reads the default value of the Mobile CS language registry key: "french" gives fr-CA and
        /// any other value gives en-US. A missing key, or a security, IO or access error, also
        /// falls back to en-US.
        /// </summary>
        private static CultureInfo MobileCsLanguage
        {
            get
            {
                try
                {
                    var mobileCSRegistrylanguageKey =
                        Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                            @"SOFTWARE\TelveTro\Mobile CS\lang", false);
                    if (mobileCSRegistrylanguageKey != null)
                    {
                        var languageValue = mobileCSRegistrylanguageKey.GetValue("", "english").ToString();
                        return languageValue == "french" ? new CultureInfo("fr-CA") : new CultureInfo("en-US");
                    }
                }
                catch (SecurityException ex)
                {
                    Log.Error(ex.Message);
                }
                catch (IOException ex)
                {
                    Log.Error(ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    Log.Error(ex.Message);
                }
                return new CultureInfo("en-US");
            }
        }

        /// <summary>
        /// Process-wide setup that uses the registry language for both culture arguments; the
        /// instance Initialize sets brand and language again from the session's configuration.
        /// </summary>
        public static void Initialize()
        {
            LanguageProvider.AssertOnIncorrectUse = true;

            ProgramInitializationHelpers.Initialize(
                "TelveTro",
                "Practice CS",
                StringResourceTypes,
                Assembly.GetExecutingAssembly(),
                BrandIdToResourceFileMap,
                MobileCsLanguage,
                MobileCsLanguage);
        }

        private void Initialize(
            string serverName, 
            string catalogPrefix, 
            string catalogName, 
            string staffId, 
            string staffPassword, 
            string brandId, 
            string languageName, 
            bool allowSchemaUpdates,
            string productName,
            bool voEnvironment)

        {
            LanguageProvider.AssertOnIncorrectUse = true;

            // Outside VO, paths come from the app configuration files, which are read here and
            // logged.
            if (!voEnvironment)
            {

                AppConfigFile.ReadConfiguration("TelveTro", "Practice CS");
                CyvaVio.MobileCs.Common.Log.Debug(MethodInfo.GetCurrentMethod(),
                    StringFormatter.Format(
                        "Configuration files were read.\n" +
                        "  AppDataPath='{0}'\n" +
                        "  LicensePath='{1}'\n" +
                        "  LogPath='{2}'\n" +
                        "  NetworkInstallationFolder='{3}'",
                        AppConfigFile.AppDataPath, AppConfigFile.LicensePath, AppConfigFile.LogPath,
                        AppConfigFile.NetworkInstallationFolder));
            }

            ProgramInitializationHelpers.InitializeBrandManager(
                brandId,
                Assembly.GetExecutingAssembly(),
                BrandIdToResourceFileMap);

            ProgramInitializationHelpers.InitializeLanguageSettings(
                languageName,
                languageName,
                StringResourceTypes);


            string licenseRoot;
            if (!voEnvironment)
            {
                licenseRoot = AppConfigFile.LicensePath;
                _appDataPath = AppConfigFile.AppDataPath;
                _networkInstallationPath = AppConfigFile.NetworkInstallationFolder;
            }
            else
            {
                licenseRoot = Path.Combine(_firmDataPath,"Licenses");
                _appDataPath = Path.Combine(_firmDataPath, "Practice CS Data");

                CyvaVio.MobileCs.Common.Log.Debug(MethodInfo.GetCurrentMethod(), StringFormatter.Format("vo settings:\n{0}\n{1}\n{2}", licenseRoot, _appDataPath, _networkInstallationPath));
            }

            var connectionManager = new ConnectionManager(_networkInstallationPath, _appDataPath, VersionMode.OpenCurrentOrUpgradeToCurrent);

            var neutralCulture = new CultureInfo("en-US");

            var container = PracticeConfiguration.ServiceRegistration.RegisterServerServices(licenseRoot, (c) => connectionManager, new CultureInfo(languageName), neutralCulture);
            var licenseService = container.GetInstance<LicenseService>();
            var securityService = container.GetInstance<ISecurityService>();

            // A cache hit skips the security-service call; the cache is written below only when
            // the list was freshly fetched, so a hit does not extend the expiry.
            var firmInfo = GetFirmInfo(licenseService.FirmId);
            var needsCaching = false;

            if (firmInfo == null)
            {
                firmInfo = securityService.GetFirmInfo(catalogPrefix, new[] { licenseService.FirmId });
            }
            else
            {
                needsCaching = true;
            }


            // Matches full catalog names of the form prefix_digits_name, with the name escaped;
            // for example, prefix PCS and name Main match PCS_12_Main but not PCS_12_Main2.
            var catalogRegEx = new Regex(StringFormatter.Format("^{0}_[0-9]+_{1}$", catalogPrefix, Regex.Escape(catalogName)));

            // In VO mode, or when no server name was given, a match on any server is accepted.
            IEnumerable<DataRow> candidateRows = firmInfo.Tables["Firm_List"].Select().Where(candidateRow =>
                        catalogRegEx.IsMatch((string)candidateRow["catalog_name"])
                            &&
                            (voEnvironment || (string.IsNullOrEmpty(serverName) || (string)candidateRow["server_name"] == serverName))
                );

            // Exactly one database must match; none or several throws, with a message that names
            // the server only when one was given.
            if (candidateRows.Count() == 0)
            {
                throw new Exception(string.IsNullOrEmpty(serverName) ? StringFormatter.Format(MobileCsStrings.DataSession_MissingDatabase, catalogName)
                    : StringFormatter.Format(MobileCsStrings.DataSession_MissingDatabaseOnServer, catalogName, serverName));
            }
            if (candidateRows.Count() > 1)
            {
                throw new Exception(string.IsNullOrEmpty(serverName) ? StringFormatter.Format(MobileCsStrings.DataSession_MultipleDatabasesFound, catalogName)
                    : StringFormatter.Format(MobileCsStrings.DataSession_MultipleDatabasesFoundOnServer, catalogName, serverName));
            }

            var firmRow = candidateRows.First();

            var dataSourceId = (int)firmRow["data_source_ID"];
            // The matched full catalog name replaces the short one for logging and login.
            catalogName = (string)firmRow["catalog_name"];

            CyvaVio.MobileCs.Common.Log.Debug(MethodInfo.GetCurrentMethod(), StringFormatter.Format(
                "Catalog name : {0} found on server : {1} for firm : {2}", catalogName, firmRow.Field<string>("server_name"),
                licenseService.FirmId.ToString(CultureInfo.InvariantCulture)));

            // Logs in once per supported language, each with its own container and data service;
            // any failure is logged and rethrown, so the constructor fails.
            foreach (var supportedCulture in BrandManager.SupportedLanguages)
            {
                var currentLanguage = supportedCulture;
                try
                {
                    // The staff password is hashed with the salt information returned for this
                    // data source, catalog and staff ID before login.
                    var loginHash = new SaltedHash(staffPassword, securityService.GetLoginInfo(dataSourceId, catalogName, staffId)).Hash;
                    var authorizationEncodedString = securityService.Login(dataSourceId,
                        licenseService.FirmId, catalogName, staffId, loginHash,
                        Environment.MachineName, Environment.UserName, new LanguageProvider(() => currentLanguage), neutralCulture);

                    // A null authorization string means the login was refused.
                    if (authorizationEncodedString == null)
                    {
                        throw new Exception(StringFormatter.Format(MobileCsStrings.DataSession_LoginFailed, catalogName, staffId, BrandManager.GetProductName(Formatter.CurrentUICulture)));
                    }

                    var license = (PracticeLicenseData)licenseService.GetLicense();
                    var authorization = new AuthorizationToken(authorizationEncodedString);

                    // A separate container per language, so each data service is resolved with
                    // that language's culture.
                    var serverContainer = PracticeConfiguration.ServiceRegistration.RegisterServerServices(licenseRoot, (c) => connectionManager, supportedCulture, neutralCulture);
                    serverContainer.Register<IDataService>((c) => new PracticeSchema.Server.DataService(authorization, license, c, connectionManager));

                    _dataServices.Add(currentLanguage.Name, serverContainer.GetInstance<IDataService>());
                }
                catch (Exception e)
                {
                    CyvaVio.MobileCs.Common.Log.Warn(MethodInfo.GetCurrentMethod(), "Login Failed", e);
                    throw;
                }
            }

            if (!needsCaching)
            {
                lock (dictionaryLock)
                {
                    // Entries live five minutes from the time they are written.
                    firmInfoCache[licenseService.FirmId] = new FirmInfo()
                    {
                        FirmInformation = firmInfo,
                        ExpirationTime = DateTime.UtcNow.AddMinutes(5)
                    };
                }
            }
        }


        /// <summary>
        /// Empty means not yet computed; after the first call it holds the relative path or null.
        /// </summary>
        private static string _developerBuildOutputDir = string.Empty;

        /// <summary>
        /// Throws when the executing assembly's code base has no directory part. Otherwise the
        /// relative path is tested against the current working directory, and null is returned when
        /// that folder is missing. A null result is kept, since later calls recompute only on an
        /// empty string.
        /// </summary>
        private static string GetDeveloperBuildOutputDir()
        {
            if (_developerBuildOutputDir == string.Empty)
            {
                // First check where the assemblies loaded from; this will be under the install folder 
                // if this is a shipped product; otherwise it will be somewhere in a developer's bin folder.
                var uriBuilder = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                if (Path.GetDirectoryName(Uri.UnescapeDataString(uriBuilder.Path)) == null)
                {
                    throw new Exception(MobileCsStrings.DataSession_CodeBaseDirectoryError);
                }

                // This constant assumes the parent directory would be the developer's project folder
                // (ex: MobileCs)
                _developerBuildOutputDir = @"..\..\..\AllProjectOutputs\bin\Release";

                if (!Directory.Exists(_developerBuildOutputDir))
                {
                   _developerBuildOutputDir = null;
                }
            }
            return _developerBuildOutputDir;
        }

        public void Dispose()
        {
            // Calls after the first completed one do nothing.
            if (_disposed)
            {
                return;
            }

            if (_sentry != null)
            {
                _sentry.Dispose();
            }

            // Each data service is logged out through its own container's security service, using
            // the authorization string from login.
            foreach (var dataService in _dataServices.Values)
            {
                var securityService = dataService.Services.GetInstance<ISecurityService>();
                securityService.Logout(dataService.Authorization.AuthorizationString);
            }


            _disposed = true;
        }

        /// <summary>
        /// Looks up the exact culture name first, for example fr-CA. Otherwise BrandManager maps
        /// the name to a supported language, with the current thread's UI culture as the second
        /// argument. The indexer throws KeyNotFoundException if no service exists under the
        /// resulting name.
        /// </summary>
        public IDataService GetDataService([JetBrains.Annotations.NotNull]CultureInfo language)
        {
            if (_dataServices.TryGetValue(language.Name, out var dataService))
            {
                return dataService;
            }
            else
            {
                return _dataServices[BrandManager.GetSupportedLanguage(language.Name, Thread.CurrentThread.CurrentUICulture.Name).Name];
            }

        }
    }
}
