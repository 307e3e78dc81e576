using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Common {
    /// <summary>
    /// Reads and writes from the application's configuration file.
    /// </summary>
    public static class AppConfigFile
    {
        #region constants

        private const String appSettingsSectionName = "appSettings";

        #endregion

        #region public properties

        private static ReaderConfiguration _configuration;

        /// <summary>
        /// Built on first use from CommonApplication's names; a later ReadConfiguration call
        /// replaces it, and with it every cached value.
        /// </summary>
        private static ReaderConfiguration Configuration {
            get {
                if (_configuration == null) {
                    ReadConfiguration(CommonApplication.CompanyName, CommonApplication.ProductName);
                }
                return _configuration;
            }
        }

        public static void ReadConfiguration(String companyName, String productName) {
            ReadConfiguration(companyName, productName, null, null);
        }

        /// <summary>
        /// Rebuilds the reader chain and throws away the previous cache, so values already read may
        /// change after this call. Either reader may be null and is then left out.
        /// </summary>
        public static void ReadConfiguration(String companyName, String productName, [CanBeNull] ISettingReader overrides, [CanBeNull] ISettingReader defaults) {
            _configuration = ConfigureReaders(companyName, productName, overrides, defaults);
        }

        /// <summary>
        /// Path to the data files used by the application.
        /// </summary>
        public static String AppDataPath {
            get {
                // Takes the folder that holds the configuration file, then its parent, then adds
                // "<ProductName> Data". For example, C:\App\bin\App.exe.config gives
                // C:\App\<ProductName> Data.
                String appDataPath = Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                appDataPath = Path.GetDirectoryName(appDataPath);
                appDataPath = Path.Combine(appDataPath, Configuration.ProductName + " Data");
                return GetPath("AppDataPath", appDataPath);
            }
        }

        /// <summary>
        /// Default regular expression used to validate email addresses.
        /// </summary>
        private const String DefaultEmailValidationRegex = @"^.+\@.+\..+$";

        /// <summary>
        /// Regular expression used to validate email addresses.
        /// </summary>
        public static String EmailValidationExpression {
            get {
                return GetKeyData("EmailValidationExpression", DefaultEmailValidationRegex);
            }
        }

        /// <summary>
        /// The length of time before a SQL command is considered stuck, in seconds.
        /// This timeout is longer than the default SQL timeout; it is used only
        /// for operations that are particularly slow, such as DFS refreshes.
        /// </summary>
        public static int ExtendedSqlCommandTimeoutSeconds {
            get {
                return GetKeyData("ExtendedSqlCommandTimeoutSeconds", 3600);
            }
        }

        /// <summary>
        /// Disables FileCabinet starting and stopping when set to true.
        /// </summary>
        public static bool FileCabinetDisable {
            get {
                return GetKeyData("FileCabinetDisable", false);
            }
        }

        /// <summary>
        /// Enables per-application TCP keep-alive messages.
        /// </summary>
        public static bool KeepAlive {
            get {
                return GetKeyData("KeepAlive", false);
            }
        }

        /// <summary>
        /// Path to application's license file(s).
        /// </summary>
        public static String LicensePath {
            get {
                String appPath = Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                String defaultPath = Path.Combine(appPath, "Licenses");
                return GetPath("LicensePath", defaultPath);
            }
        }

        /// <summary>
        /// Path to a small set of files (such as sample spreadsheets) that should appear local and are the same for every user
        /// </summary>
        public static String LocalUserAppDataPath {
            get {
                // Gives %LOCALAPPDATA%\<CompanyName>\<ProductName> unless "LocalUserAppDataPath"
                // is set. LogPath builds the same default, so both use one folder unless one of
                // them is configured.
                String defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Configuration.CompanyName);
                defaultPath = Path.Combine(defaultPath, Configuration.ProductName);
                return GetPath("LocalUserAppDataPath", defaultPath);
            }
        }

        /// <summary>
        /// Path to files shared locally among all users.
        /// </summary>
        public static String LocalCommonAppDataPath {
            get {
                String defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Configuration.CompanyName);
                defaultPath = Path.Combine(defaultPath, Configuration.ProductName);
                return GetPath("LocalCommonAppDataPath", defaultPath);
            }
        }

        /// <summary>
        /// Path to the log files.
        /// </summary>
        public static String LogPath {
            get {
                String defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Configuration.CompanyName);
                defaultPath = Path.Combine(defaultPath, Configuration.ProductName);
                return GetPath("LogPath", defaultPath);
            }
        }

        /// <summary>
        /// The maximum number of emails to search.
        /// </summary>
        public static int MaxEmailsToSearch {
            get {
                return GetKeyData("MaxEmailsToSearch", 100);
            }
        }
        
        /// <summary>
        /// Fixed when the readers are built, not looked up per call. It is empty rather than null
        /// when no reader supplies a folder.
        /// </summary>
        public static String NetworkInstallationFolder {
            get {
                return Configuration.NetworkInstallationFolder;
            }
        }

        /// <summary>
        /// Configures <see cref="SbSqlConnection"/> to use a particular SQL Server.
        /// This value is null when the <see cref="SbSqlConnection"/> should connect
        /// to the server to which this user has access permissions.
        /// </summary>
        /// <example>myserver.mydomain.example</example>
        public static String PracticeCoreServer {
            get {
                // A null default lets the caller tell "not configured" apart from a value. This
                // works because GetValue only swaps in the default when a reader returns an empty
                // result.
                return GetKeyData("PracticeCoreServer", null);
            }
        }

        /// <summary>
        /// If not <c>null</c>, this is the URL from which to download the application scripts.
        /// For example: http://www.example.com/scripts/123456
        /// </summary>
        public static String PracticeCoreUrl {
            get {
                return GetKeyData("PracticeCoreUrl", null);
            }
        }

        /// <summary>
        /// Configures <see cref="SbSqlConnection"/> to use a particular SQL Server.
        /// This value is null when the <see cref="SbSqlConnection"/> should connect
        /// to the server to which this user has access permissions.
        /// </summary>
        /// <example>myserver.mydomain.example</example>
        public static String PracticeSecurityServer {
            get {
                return GetKeyData("PracticeSecurityServer", null);
            }
        }

        /// <summary>
        /// If not <c>null</c>, this is the URL from which to download the application scripts.
        /// For example: http://www.example.com/scripts/123456
        /// </summary>
        public static String PracticeSecurityUrl {
            get {
                return GetKeyData("PracticeSecurityUrl", null);
            }
        }

        /// <summary>
        /// The application's SQL command timeout, in seconds.
        /// </summary>
        /// <example>600</example>
        public static int SqlCommandTimeoutSeconds {
            get {
                return GetKeyData("SqlCommandTimeoutSeconds", 600);
            }
        }

        /// <summary>
        /// The default SQL connection timeout, in seconds.
        /// </summary>
        public static int SqlConnectionTimeoutSeconds {
            get {
                return GetKeyData("SqlConnectionTimeoutSeconds", 15);
            }
        }

        /// <summary>
        /// Used to speed up connections to a high-availability Sql Server cluster
        /// </summary>
        public static bool SqlConnectionMultiSubnetFailover
        {
            get
            {
                return GetKeyData("SqlConnectionMultiSubnetFailover", false);
            }
        }

        /// <summary>
        /// Controls multi-threading in the portlet pipeline
        /// </summary>
        public static bool UseMultiThreadedPortlets {
            get {
                return GetKeyData("UseMultiThreadedPortlets", false);
            }
        }

        /// <summary>
        /// Path to user-specific config files.
        /// </summary>
        public static String UserAppDataPath {
            get {
                String defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Configuration.CompanyName);
                defaultPath = Path.Combine(defaultPath, Configuration.ProductName);
                return GetPath("UserAppDataPath", defaultPath);
            }
        }

        /// <summary>
        /// Master WebService switch. When false, we won't even load asmx files. When true, it means
        /// a firm has at least one installation setup in a "WebService" mode and we should startup
        /// AspNetISAPI. Within that mode, the firm might be using any WebService communication for
        /// a specific feature. Specific features will ignore this switch and look for their own.
        /// </summary>
        public static bool UseWebService {
            get {
                return GetKeyData("UseWebService", false);
            }
        }

        /// <summary>
        /// <see cref="DbBase.PessimisticFilterOverride"/>
        /// </summary>
        public static bool UsePessimisticFilterOverride
        {
            get
            {
                return GetKeyData("UsePessimisticFilterOverride", false);
            }
        }

        /// <summary>
        /// <see cref="PmDb.PessimisticFilterRangeForReportsOverride"/>
        /// </summary>
        public static bool UsePessimisticFilterRangeForReportsOverride
        {
            get
            {
                return GetKeyData("UsePessimisticFilterRangeForReports", false);
            }
        }

        /// <summary>
        /// Specifies the number of seconds to delay the outlook indexing after the app is started.
        /// </summary>
        public static int OutlookIndexingIdleDelaySeconds
        {
            get
            {
                return GetKeyData("OutlookIndexingIdleDelaySeconds", 30);
            }
        }

        /// <summary>
        /// Specifies the number of milliseconds to delay between indexing batches of items.
        /// </summary>
        public static int OutlookIndexingItemAccessDelayMilliseconds
        {
            get
            {
                return GetKeyData("OutlookIndexingItemAccessDelayMilliseconds", 0);
            }
        }

        /// <summary>
        /// Specifies the number of seconds to wait before starting the next round of outlook indexing.
        /// </summary>
        public static int OutlookIndexingIndexDelaySeconds
        {
            get
            {
                return GetKeyData("OutlookIndexingIndexDelaySeconds", 30);
            }
        }

        /// <summary>
        /// Specifies how long to sleep on each cycle while waiting to start the next
        /// outlook indexing.
        /// </summary>
        public static int OutlookIndexingSleepDelayMilliseconds
        {
            get
            {
                return GetKeyData("OutlookIndexingSleepDelayMilliseconds", 500);
            }
        }

        /// <summary>
        /// Disables all Outlook functionality, similar to FileCabinetDisable
        /// </summary>
        public static bool OutlookDisable
        {
            get
            {
                return GetKeyData("OutlookDisable", false);
            }
        }

        /// <summary>
        /// Disables Outlook indexing, but still tracks message info as it is copied.
        /// </summary>
        public static bool OutlookIndexingDisable
        {
            get
            {
                return GetKeyData("OutlookIndexingDisable", false);
            }
        }

        /// <summary>
        /// Length of the initial idle delay for the auto-import tasks.
        /// </summary>
        public static int IntegrationAutoImportDelaySeconds
        {
            get
            {
                return GetKeyData("IntegrationAutoImportDelaySeconds", 60);
            }
        }

        public static int AutoCompleteDelayMilliseconds
        {
            get
            {
                return GetKeyData("AutoCompleteDelayMilliseconds", 0);
            }
        }

        /// <summary>
        /// Disables all Custom Portlets functionality
        /// </summary>
        public static bool CustomPortletsDisable
        {
            get
            {
                return GetKeyData("CustomPortletsDisable", false);
            }
        }


        #region URL references for 3rd party services

        /// <summary>
        /// The service URLs below are all built from this domain. Overriding only the domain moves
        /// all of them, and a URL with its own key keeps its own value.
        /// </summary>
        public static string NetLinkSolutionDomain => GetKeyData("NetLinkSolutionDomain", "https://secure.netlinksolution.com");
        public static string SecurePayServiceUrl => GetKeyData("SecurePayServiceUrl", NetLinkSolutionDomain + "/SecurePayCS/SecurePayWS");
        public static string SecurePayManageAccountUrl => GetKeyData("SecurePayManageAccountUrl", NetLinkSolutionDomain + "/SecurePayCS/manage");
        public static string SecurePayManageAccountEncrpytionUrl => GetKeyData("SecurePayManageAccountEncrpytionUrl", NetLinkSolutionDomain + "/SecurePayCS/manageE");
        public static string SecurePayManageAccountCIAMUrl => GetKeyData("SecurePayManageAccountCIAMUrl", NetLinkSolutionDomain + "/SecurePayCS/manageCIAM");
        public static string OnlineBillPayInvoiceServiceUrl => GetKeyData("OnlineBillPayInvoiceServiceUrl", NetLinkSolutionDomain + "/OnlineBillPay/OnlineBillPayInvoiceWS");
        public static string PODServiceUrl => GetKeyData("PODServiceUrl", NetLinkSolutionDomain + "/PodService/PodService");
        public static string GoFileRoomUrl => GetKeyData("GoFileRoomUrl", "https://www.gofileroom.com");

        /// <summary>
        /// Used optionally to configure a timeout for GoFileRoom web-service calls.
        /// </summary>
        public static int GoFileRoomTimeoutMilliseconds
        {
            get
            {
                // -1 is the value returned when no timeout is configured.
                return GetKeyData("GoFileRoomTimeoutMilliseconds", -1);
            }
        }

        /// <summary>
        /// Used to ignore the GoFileRoom service enabled check and always show the accounting
        /// export menu options. For external apps that want to use the accounting exports
        /// without GoFileRoom.
        /// </summary>
        public static bool GoFileRoomForceDisplayMenuItems
        {
            get
            {
                return GetKeyData("GoFileRoomForceDisplayMenuItems", false);
            }
        }
        #endregion

        #endregion

        #region public methods

        /// <summary>
        /// Values are read through the reader chain in order and cached by key name. An empty
        /// string counts as not set, and the default is returned instead.
        /// </summary>
        public static String GetKeyData(String keyName, String defaultValue) {
            return Configuration.GetString(keyName, defaultValue);
        }


        public static String GetPath(String keyName, String defaultValue) {
            return Configuration.GetPath(keyName, defaultValue);
        }

        /// <summary>
        /// An empty default is passed to the string lookup, so an unset key gives the int default
        /// without any warning. A value that is set but will not parse, such as "12a" or one beyond
        /// the int range, is logged and 0 is returned, because TryParse overwrites result on
        /// failure.
        /// </summary>
        public static int GetKeyData(String keyName, int defaultValue) {
            int result = defaultValue;
            String setting = GetKeyData(keyName, String.Empty);
            if (!String.IsNullOrEmpty(setting) && !Int32.TryParse(setting,
                NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                Logger.Warning(StringFormatter.Format("AppSetting {0} has an invalid value.", keyName));
            return result;
        }

        [Obsolete]
        public static int GetKeyData(String keyName, int defaultValue, int fromBase) {
            // Convert.ToInt32 with a base takes only 2, 8, 10 or 16; any other base throws
            // ArgumentException, which is not caught here. For example, the value "ff" read with
            // base 16 gives 255.
            String setting = GetKeyData(keyName, InvariantCulture.ToString(defaultValue));
            int result = defaultValue;
            try {
                result = Convert.ToInt32(setting, fromBase);
            }
            catch (FormatException) {
                Logger.Warning(StringFormatter.Format("AppSetting {0} has an invalid value.", keyName));
            }
            catch (OverflowException) {
                Logger.Warning(StringFormatter.Format("AppSetting {0} has an invalid value.", keyName));
            }
            return result;
        }

        /// <summary>
        /// Only "true" or "false" is accepted, in any letter case. Any other text, such as "1" or
        /// "yes", quietly gives the default.
        /// </summary>
        public static bool GetKeyData(String keyName, bool defaultValue) {
            CultureInfo culture = CultureInfo.InvariantCulture;
            String setting = GetKeyData(keyName, defaultValue.ToString(culture));
            const CompareOptions compareOptions = CompareOptions.OrdinalIgnoreCase;
            if (culture.CompareInfo.Compare(setting, "TRUE", compareOptions) == 0)
                return true;
            if (culture.CompareInfo.Compare(setting, "FALSE", compareOptions) == 0)
                return false;
            return defaultValue;
        }

        /// <summary>
        /// The default is passed as an Enum and turned to its name, so it should be a member of T;
        /// a default of another enum type whose name does not parse into T throws even when the key
        /// is unset. A configured value that is not a name of T (case ignored) throws rather than
        /// falling back.
        /// </summary>
        public static T GetKeyData<T>(String keyName, Enum defaultValue) where T : struct {
            String data = GetKeyData(keyName, defaultValue.ToString());
            T result;
            if(!Enum.TryParse(data, true, out result)) {
                throw new InvalidOperationException(String.Format(
                    "Value of application configuration item {0} is invalid. Valid values are: {1}",
                    keyName, String.Join(", ", Enum.GetNames(typeof(T)))));
            }
            return result;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Any '%' left in a path means an environment variable was not expanded. It is logged and
        /// thrown so that no literal %VAR% folder is used. A null value throws
        /// NullReferenceException here.
        /// </summary>
        public static void ValidateEnvironmentVariableExpansion(String keyName, String keyValue) {

            if (keyValue.IndexOf('%') >= 0) {
                string msg = "There are undefined environment variables in the " + keyName +
                             " String:" + keyValue;
                ApplicationException lex = new ApplicationException(msg);
                Logger.Error(lex);
                throw lex;
            }
        }        

        /// <summary>
        /// Earlier readers win: overrides first, then the local installation ini, then the firm
        /// ini, then the network ini, and defaults last. Each ini location may itself come from a
        /// reader added before it.
        /// </summary>
        private static ReaderConfiguration ConfigureReaders(
            String companyName,
            String productName,
            [CanBeNull] ISettingReader overrides,
            [CanBeNull] ISettingReader defaults) {
            
            AppSettingsIniFileReader readerIni = null;
            List<ISettingReader> readers = new List<ISettingReader>(5);

            // 1. Let the overrides reader override anything
            
            if (overrides != null) {
                readers.Add(overrides);
            }

            // 2. Look for LocalInstallationIni override in the overrides/defaults

            String localInstallationIni = 
                Concat(readers, defaults)
                .Select(reader => reader.GetPath("LocalInstallationIni"))
                .FirstOrDefault(path => !String.IsNullOrEmpty(path)) ??
                System.IO.Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile), "LocalInstallation.ini");

            // 3. Use LocalInstallationIni override or default

            if (localInstallationIni.Length > 0 && File.Exists(localInstallationIni)) {
                readerIni = new AppSettingsIniFileReader(localInstallationIni, appSettingsSectionName);
            }
            else {
                // Second place to look is
                // CommonApplicationData\<company>\<product>\LocalInstallation.ini. If neither file
                // exists, no local reader is added.
                localInstallationIni = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                localInstallationIni = System.IO.Path.Combine(localInstallationIni, companyName);
                localInstallationIni = System.IO.Path.Combine(localInstallationIni, productName);
                localInstallationIni = System.IO.Path.Combine(localInstallationIni, "LocalInstallation.ini");
                if (File.Exists(localInstallationIni)) {
                    readerIni = new AppSettingsIniFileReader(localInstallationIni, appSettingsSectionName);
                }
            }

            // 4. Add local installation ini if we found one

            if (readerIni != null) {
                readers.Add(readerIni);
            }

            // 5. Look for NetworkInstallationFolder override in the overrides/defaults and previously loaded ini files

            String networkInstallationFolder = Concat(readers, defaults)
                .Select(reader => reader.GetPath("NetworkInstallationFolder"))
                .FirstOrDefault(path => !String.IsNullOrEmpty(path));

            ReaderConfiguration config;
            
            // If we have a network folder, check if it contains an installation ini override

            if (!string.IsNullOrEmpty(networkInstallationFolder)) {
                String networkInstallationIni = Path.Combine(networkInstallationFolder, "NetworkInstallation.ini");

                if (File.Exists(networkInstallationIni)) {
                    // if so, read override ini after the local installation ini
                    AppSettingsIniFileReader networkReaderIni = new AppSettingsIniFileReader(networkInstallationIni, appSettingsSectionName);
                    
                    readers.Add(networkReaderIni);
                    
                    // FirmInstallationIni may come from the overrides, the local ini or the
                    // network ini. The defaults are not consulted, because they have not been
                    // added yet.
                    String firmInstallationIni = readers
                        .Select(reader => reader.GetPath("FirmInstallationIni"))
                        .FirstOrDefault(path => !string.IsNullOrEmpty(path));

                    if (!string.IsNullOrEmpty(firmInstallationIni) && File.Exists(firmInstallationIni)) {
                        AppSettingsIniFileReader firmReaderIni = new AppSettingsIniFileReader(firmInstallationIni, appSettingsSectionName);
                        // Putting the firm ini just before the network ini lets firm values win
                        // over network ones, while local and override values still win over both.
                        // The firm ini is only looked for when a network ini exists.
                        readers.Insert(readers.IndexOf(networkReaderIni), firmReaderIni);
                    }
                }
            }

            // 6. Use defaults at the end

            if (defaults != null) {
                readers.Add(defaults);
            }

            config = new ReaderConfiguration(networkInstallationFolder ?? String.Empty, readers, companyName, productName);

            return config;
        }

        /// <summary>
        /// Lazily yields the non-null items of the list, then the non-null defaults. A null
        /// defaults argument yields nothing extra.
        /// </summary>
        private static IEnumerable<T> Concat<T>(IEnumerable<T> list, params T[] defaults) {
            foreach (T reader in list) {
                if (reader != null) yield return reader;
            }
            if (defaults != null) { 
                foreach (T reader in defaults) { 
                    if (reader != null) yield return reader;
                }
            }
        }

        #endregion

        #region ReaderConfiguration

        private class ReaderConfiguration {
            private readonly IList<ISettingReader> _readers;
            
            public string NetworkInstallationFolder { get; private set; }

            public string CompanyName { get; private set; }

            public string ProductName { get; private set; }

            /// <summary>
            /// Cached settings, so the readers are not queried on every call.
            /// </summary>
            private readonly IDictionary<String, String> _cache = new Dictionary<string, string>();

            public ReaderConfiguration(String networkInstallationFolder, IList<ISettingReader> readers, String companyName, String productName) {
                NetworkInstallationFolder = networkInstallationFolder;
                _readers = readers;
                CompanyName = companyName;
                ProductName = productName;
            }

            public String GetPath(String keyName, String defaultValue) {
                return GetValue(keyName, defaultValue, true);
            }

            public String GetString(String keyName, String defaultValue) {
                return GetValue(keyName, defaultValue, false);
            }

            private String GetValue(String keyName, String defaultValue, Boolean isPath) {
                string result;
                // Paths and strings share one cache keyed only by name. Whichever kind of call
                // reads a key first fixes the value that later calls of the other kind receive.
                if (_cache.TryGetValue(keyName, out result)) return result;

                try {
                    // The first reader with a non-empty value wins. If a reader throws
                    // InvalidOperationException, the search stops there: readers after it are
                    // skipped and the default is used unless an earlier value was found.
                    foreach (ISettingReader reader in _readers) {
                        result = isPath ? reader.GetPath(keyName) : reader.GetString(keyName);
                        // This assumes the reader never returns null.
                        if (result.Length > 0) break;
                    }
                } catch (InvalidOperationException) {
                    var defaultMsg = (defaultValue == null) ? "null" : defaultValue;
                    Logger.Info(StringFormatter.Format("AppSetting {0} was not found, using default value of {1}.",
                        keyName, defaultMsg));
                }

                // Defaults are checked for '%' too when isPath is true, and a null default passed
                // to GetPath throws.
                if (String.IsNullOrEmpty(result)) {
                    result = defaultValue;
                }

                if(isPath)
                    ValidateEnvironmentVariableExpansion(keyName, result);

                // A failing expansion check throws before this line, so it is not cached and is
                // retried on the next call.
                _cache[keyName] = result;

                return result;
            }
        }

        #endregion
    }
}
