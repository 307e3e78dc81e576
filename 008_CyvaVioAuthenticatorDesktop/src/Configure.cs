using System;
using System.Globalization;
using System.Collections.Generic;
using CyvaVio.Authenticator.Desktop.Enums;
using CyvaVio.Authenticator.Desktop.Localizations;
using CyvaVio.Authenticator.Desktop.SecurityServices;
using CyvaVio.Authenticator.Desktop.Utilities;

namespace CyvaVio.Authenticator.Desktop
{
    /// <summary>
    /// This allows you to tell the authenticator how to work.
    /// </summary>
    public sealed class ConfigurationBundle
    {
        /// <summary>
        /// Kept only for the obsolete JwtPath property.
        /// </summary>
        [Obsolete("The field is not supported in authenticator DLL V2. Setting a value of this field does nothing")]
        private string _jwtPath = "api/security/v1/oidc/auth-code/session";
        private string _jwtValidationPath = "api/security/v1/jwt";
        private string _logoutPath = "api/security/v1/sessions/logout";
        private string _udsPath = "api/security/v1/sessions";

        /// <summary>
        /// These are the raw stored values. The public properties clamp them when read, so a field
        /// can hold a value that never reads back unchanged.
        /// </summary>
        private long inactivityTimeoutSeconds = 1800L;
        private long inactivityWarningSeconds = 180L;
        private long inactivityTimeoutCheckSeconds = 180L;
        private long forceLoginTimeoutSeconds = 86400L;
        private long forceLoginTimeoutCheckSeconds = 8640L;
        private long forceLoginStillActiveSeconds = 900L;
        [Obsolete("The field is not supported in authenticator DLL V2. Setting a value of this field does nothing")]
        private long onlineTimeoutSeconds = 20L;

        private string region = "US";

        /// <summary>
        /// The firm id.
        /// </summary>
        public string firmId { get; set; }

        /// <summary>
        /// Whether the VO authentication is active or not.
        /// </summary>
        public bool IsVO { get; set; }

        /// <summary>
        /// Whether the Netfirm authentication is active or not.
        /// </summary>
        public bool IsNetfirm { get; set; }

        /// <summary>
        /// The site to connect to. It should end in a slash.
        /// </summary>
        public string Url { get; set; } = "https://portal-us.example/";

        /// <summary>
        /// The application family this application is a part of. For example "csdesktop".
        /// </summary>
        public string ApplicationFamily { get; set; } = "csdesktop";

        /// <summary>
        /// Whether this configuration belongs to a unique, key-based token set.
        /// </summary>
        public bool IsUniqueTokenSet { get; set; }

        /// <summary>
        /// Optional boolean value.
        /// </summary>
        public bool IsSolbenor { get; set; }

        /// <summary>
        /// The application name for this application.
        /// </summary>
        public string applicationName { get; set; }

        /// <summary>
        /// The suite name for this application.
        /// </summary>
        public string SuiteName { get; set; }

        /// <summary>
        /// If the application is in trial mode. Then it does not use authentication.
        /// </summary>
        public bool IsTrial { get; set; }

        /// <summary>
        /// This determines whether to display inactivity warning or not.
        /// </summary>
        public bool DisplayInactivityWarning { get; set; } = true;

        /// <summary>
        /// The internal conversions mode for uploading.
        /// </summary>
        public bool InternalConversionsMode { get; set; }

        /// <summary>
        /// Path where Jwt token would be saved.
        /// </summary>
        [Obsolete("The property is not supported in authenticator DLL V2. Setting a value of this property does nothing")]
        public string JwtPath
        {
            get { return _jwtPath; }
            set { _jwtPath = value; }
        }

        /// <summary>
        /// Path where Jwt validation will be done.
        /// </summary>
                public string JwtValidationPath
        {
            get { return _jwtValidationPath; }
            set { _jwtValidationPath = value; }
        }

        /// <summary>
        /// Path where token validation of the long lived UDS token will happen.
        /// </summary>
                public string UDSPath
        {
            get { return _udsPath; }
            set { _udsPath = value; }
        }

        /// <summary>
        /// Path where user is to be logged out.
        /// </summary>
                public string LogoutPath
        {
            get { return _logoutPath; }
            set { _logoutPath = value; }
        }

        /// <summary>
        /// Overall amount of inactivity after which the user is logged out.
        /// The value is never more than 1800 seconds (30 minutes), which is also the default.
        /// </summary>
        public long InactivityTimeoutSeconds
        {
            // The setter stores the raw value and the getter applies the cap. A value of 3600
            // therefore reads back as 1800. Zero and negative values are not raised by this clamp.
            get { return Math.Min(1800L, inactivityTimeoutSeconds); }
            set { inactivityTimeoutSeconds = value; }
        }

        /// <summary>
        /// The number of seconds of inactivity when to show a warning. So that the user can stay logged in.
        /// The value is never more than half of InactivityTimeoutSeconds.
        /// </summary>
        public long InactivityWarningSeconds
        {
            // The cap is read through the already clamped InactivityTimeoutSeconds. With the
            // defaults, min(1800 / 2, 180) = 180. With a timeout of 200, min(100, 180) = 100. The
            // stored field keeps the raw value, so raising the timeout later restores the larger
            // warning.
            get { return Math.Min(InactivityTimeoutSeconds / 2L, inactivityWarningSeconds); }
            set { inactivityWarningSeconds = value; }
        }

        /// <summary>
        /// Number of seconds to wait between checks whether the session is inactive.
        /// The value is at least 1 and never more than a tenth of InactivityTimeoutSeconds.
        /// </summary>
        public long InactivityTimeoutCheckSeconds
        {
            // Integer division can reach 0 for short timeouts, so the outer Max keeps the check
            // interval at 1 or more. Examples: min(1800 / 10, 180) = 180, and a 5 second timeout
            // gives max(1, 0) = 1.
            get { return Math.Max(1L, Math.Min(InactivityTimeoutSeconds / 10L, inactivityTimeoutCheckSeconds)); }
            set { inactivityTimeoutCheckSeconds = value; }
        }

        /// <summary>
        /// The maximum amount of seconds after which the user is forcibly logged out. 24 hours is the maximum.
        /// </summary>
        public long ForceLoginTimeoutSeconds
        {
            // The setter stores the raw value and the cap of 86400 (24 hours) is applied on read.
            // Values at or below the cap, including zero or negative ones, pass through.
            get { return Math.Min(86400L, forceLoginTimeoutSeconds); }
            set { forceLoginTimeoutSeconds = value; }
        }

        /// <summary>
        /// The interval checking for forced login.
        /// The value is at least 1 and never more than a tenth of ForceLoginTimeoutSeconds.
        /// </summary>
        public long ForceLoginTimeoutCheckSeconds
        {
            // This is computed from the clamped ForceLoginTimeoutSeconds. The defaults give
            // min(86400 / 10, 8640) = 8640. A timeout under 10 seconds divides to 0 and is lifted
            // to 1.
            get { return Math.Max(1L, Math.Min(ForceLoginTimeoutSeconds / 10L, forceLoginTimeoutCheckSeconds)); }
            set { forceLoginTimeoutCheckSeconds = value; }
        }

        /// <summary>
        /// How close to the forced login the session still counts as active. Never more than 900 seconds.
        /// </summary>
        public long ForceLoginStillActiveSeconds
        {
            // This caps the value at 900 on read only. Smaller values, including zero, pass
            // through.
            get { return Math.Min(900L, forceLoginStillActiveSeconds); }
            set { forceLoginStillActiveSeconds = value; }
        }

        /// <summary>
        /// Whether to validate online content.
        /// </summary>
        [Obsolete("The property is not supported in authenticator DLL V2. Setting a value of this property does nothing")]
        public bool ValidateOnlineContent { get; set; }

        /// <summary>
        /// How long until a validateOnlineContent content session would self-quit. At least 20 seconds.
        /// </summary>
        [Obsolete("The property is not supported in authenticator DLL V2. Setting a value of this property does nothing")]
        public long OnlineTimeoutSeconds
        {
            // This is a floor, not a cap: anything under 20, including zero or negative values,
            // reads as 20.
            get { return Math.Max(20L, onlineTimeoutSeconds); }
            set { onlineTimeoutSeconds = value; }
        }

        /// <summary>
        /// URL to validate the multi factors.
        /// </summary>
        [Obsolete("The property is not supported in authenticator DLL V2. Setting a value of this property does nothing")]
        public string FactorsUrl { get; set; } = "https://portal-us.example/api/mfa/v1/factors";

        /// <summary>
        /// Whether to use an aliveness test message.
        /// </summary>
        public bool UseAlivenessTestMessage { get; set; }

        /// <summary>
        /// Skip the initial login of VO.
        /// </summary>
        public bool SkipInitialLoginIsVO { get; set; }

        /// <summary>
        /// The location where the authenticator will find the JWT token file.
        /// </summary>
        public string JWTAccessPathInitialLoginIsVO { get; set; }

        /// <summary>
        /// The location where the authenticator will find the private key file.
        /// </summary>
        public string PrivateKeyPathInitialLoginIsVO { get; set; }

        /// <summary>
        /// Whether to skip single sign on or not.
        /// </summary>
        public bool SkipSingleSignOn { get; set; }

        /// <summary>
        /// The region of deployment. Setting it also sets the site and the service provider.
        /// </summary>
        public string Region
        {
            get { return region; }
            set
            {
                // The raw value is stored before the switch, so Region reads back as given even
                // when the US fallback was used.
                region = value;
                // Any value other than "CA" or "UK", including null or a different casing such as
                // "ca", falls to the US site and provider. The region field still keeps the value
                // exactly as given.
                switch (region) 
                {
                    // Default behaviors: treat nothing as "US", but special-case "CA", and fallback to "US" as unknown
                    case "CA":
                        // Setting Region overwrites any Url or ServiceProvider assigned earlier.
                        // Set Region first, and override Url afterwards if a different site is
                        // needed.
                        Url = "https://portal-ca.example/";
                        ServiceProvider = "dtdesktop";
                        break;
                    // Special-case "UK"
                    case "UK":
                        Url = "https://portal-uk.example/";
                        ServiceProvider = "digitadesktop";
                        break;
                    case "US":
                    default:
                        Url = "https://portal-us.example/";
                        ServiceProvider = "csdesktop";
                        break;
                }
            }
        }

        /// <summary>
        /// The service provider, set together with the region.
        /// </summary>
        public string ServiceProvider { get; set; } = "csdesktop";

        /// <summary>
        /// Set only from within the assembly through Configure.IsLogoutLaunchReason. The bundle
        /// itself exposes a public setter.
        /// </summary>
        public bool IsLogoutLaunchReason { get; set; }

        /// <summary>
        /// Provide callbacks for the following events.
        /// </summary>
        public Events Callback  { get; set; }


        /// <summary>
        /// Whether the timeouts are suppressed.
        /// </summary>
        internal bool SuppressTimeout { get; set; }

        /// <summary>
        /// The "long token". Present if you're authenticated.
        /// </summary>
        public string UDSLongToken { get; internal set; }

        /// <summary>
        /// The Auth0 access tokens.
        /// </summary>
        public Auth0.Auth0Tokens Auth0Tokens { get; internal set; }

        /// <summary>
        /// The full session data. Present if you're authenticated.
        /// </summary>
        public SolbenorSession Session { get; internal set; }

        /// <summary>
        /// The application family logo can be displayed as branding on app-specific login dialogs.
        /// </summary>
        public string ApplicationFamilyLogoPath { get; set; }

        /// <summary>
        /// The help link can be used for app-specific help or separate support materials.
        /// </summary>
        public string HelpLinkUrl { get; set; }

        /// <summary>
        /// Link to the system status page.
        /// </summary>
        public string SystemStatusLinkUrl { get; set; }

        /// <summary>
        /// Text to include on the offline mode banner's informational helper popup.
        /// </summary>
        public string OfflineDialogContactText { get; set; }

        /// <summary>
        /// Controls whether offline mode is enabled for applications.
        /// </summary>
        public bool OfflineModeAllowed { get; set; } = true;

        /// <summary>
        /// Controls whether the status link is visible.
        /// </summary>
        public bool StatusLinkVisible { get; set; } = true;

        /// <summary>
        /// The application window handle to use.
        /// </summary>
        public IntPtr ForceApplicationWindowHandle { get; set; } = IntPtr.Zero;

        /// <summary>
        /// This is a combination of culture and language.
        /// </summary>
        public string Locale { get; set; } = "en-US"; // FORCE ENGLISH BY DEFAULT

        /// <summary>
        /// Clone this, needed for the unique token sets and possibly by consumers.
        /// </summary>
        /// <returns>The new instance</returns>
        public ConfigurationBundle Clone()
        {
            // MemberwiseClone makes a shallow copy: strings and values are duplicated, but
            // reference members such as Callback, Session and Auth0Tokens still point at the same
            // objects as the source until they are reassigned on the copy.
            var result = (ConfigurationBundle)MemberwiseClone();
            return result;
        }
    }


    /// <summary>
    /// This allows you to use the authenticator.
    /// </summary>
    public static class Configure
    {

        /// <summary>
        /// This is used for logging.
        /// </summary>
        private static readonly Log log = new Log(typeof(Configure));

        /// <summary>
        /// All the settings can be hung onto in a container that can be shared.
        /// </summary>
        private static readonly ConfigurationBundle legacySingleConfig = new ConfigurationBundle();

        /// <summary>
        /// The actual UI-triggering logic.
        /// </summary>
        private static Manager manager = null;

        /// <summary>
        /// The managers of the unique token sets, by key.
        /// </summary>
        private static Dictionary<string, Manager> uniqueAuthentications = new Dictionary<string, Manager>();

        /// <summary>
        /// The path to the login dialog on the given site. Obsolete value.
        /// </summary>
        [Obsolete("The field is not supported in authenticator DLL V2. Setting a value of this field does nothing")]
        public static readonly string LoginPath;

        /// <summary>
        /// Performs some initial setup that should only run the first time this class is loaded.
        /// </summary>
        static Configure()
        {
            // Initialize the default settings. Legacy behavior.
            Url = "https://portal-us.example/";
            FactorsUrl = "https://portal-us.example/api/mfa/v1/factors";


            // The path template is passed through as written. Its placeholder is not expanded
            // here.
            JWTAccessPathInitialLoginIsVO = CommonHelpers.GetEnvironmentVariable<string>("CyvaVio.Authenticator.Desktop:Config:JWTAccessPathInitialLoginIsVO", "Y:\\VOSystem\\{{Environment.Username}}.jwt.enc", log);

            PrivateKeyPathInitialLoginIsVO = CommonHelpers.GetEnvironmentVariable<string>("CyvaVio.Authenticator.Desktop:Config:PrivateKeyPathInitialLoginIsVO", "Y:\\VOSystem\\{{Environment.Username}}.PrivateKey.enc", log);

            // An environment value decides the default. A consumer can still override it through
            // the property after the type is loaded.
            SkipSingleSignOn = CommonHelpers.GetEnvironmentVariable<bool>("CyvaVio.Authenticator.Desktop:Config:SkipSingleSignOn", false, log);

            // These values have special clamping and the point is to make it easy for consumers to tune and read back after manipulation
            InactivityTimeoutSeconds = CommonHelpers.GetEnvironmentVariable<long>("CyvaVio.Authenticator.Desktop:Config:InactivityTimeoutSeconds", 1800, log);
            // The dependent values below are clamped on read against the timeout set just before,
            // so the order of these assignments does not change what they read back.
            InactivityWarningSeconds = CommonHelpers.GetEnvironmentVariable<long>("CyvaVio.Authenticator.Desktop:Config:InactivityWarningSeconds", 180, log);
            InactivityTimeoutCheckSeconds = CommonHelpers.GetEnvironmentVariable<long>("CyvaVio.Authenticator.Desktop:Config:InactivityTimeoutCheckSeconds", 180, log);
            ForceLoginTimeoutSeconds = CommonHelpers.GetEnvironmentVariable<long>("CyvaVio.Authenticator.Desktop:Config:ForceLoginTimeoutSeconds", 86400, log);
            ForceLoginTimeoutCheckSeconds = CommonHelpers.GetEnvironmentVariable<long>("CyvaVio.Authenticator.Desktop:Config:ForceLoginTimeoutCheckSeconds", 8640, log);
            ForceLoginStillActiveSeconds = CommonHelpers.GetEnvironmentVariable<long>("CyvaVio.Authenticator.Desktop:Config:ForceLoginStillActiveSeconds", 900, log);

            ValidateOnlineContent = CommonHelpers.GetEnvironmentVariable<bool>("CyvaVio.Authenticator.Desktop:Config:ValidateOnlineContent", false, log);
            OnlineTimeoutSeconds = CommonHelpers.GetEnvironmentVariable<long>("CyvaVio.Authenticator.Desktop:Config:OnlineTimeoutSeconds", 20, log);
            ForceApplicationWindowHandle = IntPtr.Zero;
            // This runs after Url is assigned above and sets Url again to the US site, along with
            // ServiceProvider. The earlier Url line does not change the result.
            Region = "US";
            // This goes through the Locale setter, which also sets Localization.Culture. If the
            // CultureInfo constructor throws, the error is logged and the previous locale stays.
            Locale = "en-US"; // FORCE ENGLISH BY DEFAULT
            SuiteName = "CS Professional Suite";
            InternalConversionsMode = false;
            ApplicationFamilyLogoPath = string.Empty;
            HelpLinkUrl = "https://help.example/ua/login_security/cs_us_en/2fa-overview.htm";
            SystemStatusLinkUrl = "https://status.example/";
            OfflineDialogContactText = string.Empty;
        }

        #region "The public API"

        /// <summary>
        /// The firm id.
        /// </summary>
        public static string firmId
        {
            get { return legacySingleConfig.firmId; }
            set { legacySingleConfig.firmId = value; }
        }

        /// <summary>
        /// Whether the VO authentication is active or not.
        /// </summary>
        public static bool IsVO
        {
            get { return legacySingleConfig.IsVO; }
            set { legacySingleConfig.IsVO = value; }
        }

        /// <summary>
        /// Whether the Netfirm authentication is active or not.
        /// </summary>
        public static bool IsNetfirm
        {
            get { return legacySingleConfig.IsNetfirm; }
            set { legacySingleConfig.IsNetfirm = value; }
        }

        /// <summary>
        /// Optional boolean value
        /// </summary>
        public static bool IsSolbenor
        {
            get { return legacySingleConfig.IsSolbenor; }
            set { legacySingleConfig.IsSolbenor = value; }
        }

        /// <summary>
        /// The application name for this application.
        /// </summary>
        public static string applicationName
        {
            get { return legacySingleConfig.applicationName; }
            set { legacySingleConfig.applicationName = value; }
        }

        /// <summary>
        /// The suite name for this application.
        /// </summary>
        public static string SuiteName
        {
            get { return legacySingleConfig.SuiteName; }
            set { legacySingleConfig.SuiteName = value; }
        }

        /// <summary>
        /// If the application is in trial mode. Then it does not use authentication.
        /// </summary>
        public static bool IsTrial
        {
            get { return legacySingleConfig.IsTrial; }
            set { legacySingleConfig.IsTrial = value; }
        }

        /// <summary>
        /// This determines whether to display inactivity warning or not.
        /// </summary>
        public static bool DisplayInactivityWarning
        {
            get { return legacySingleConfig.DisplayInactivityWarning; }
            set { legacySingleConfig.DisplayInactivityWarning = value; }
        }

        /// <summary>
        /// Path where Jwt token would be saved.
        /// </summary>
        [Obsolete("The property is not supported in authenticator DLL V2. Setting a value of this property does nothing")]
        public static string JwtPath
        {
            get { return legacySingleConfig.JwtPath; }
            set { legacySingleConfig.JwtPath = value; }
        }

        /// <summary>
        /// Path where token validation of the long lived UDS token would happen.
        /// </summary>
        public static string UDSPath
        {
            get { return legacySingleConfig.UDSPath; }
            set { legacySingleConfig.UDSPath = value; }
        }

        /// <summary>
        /// The site to connect to. It should end in a slash.
        /// </summary>
        public static string Url
        {
            get { return legacySingleConfig.Url; }
            set
            {
                legacySingleConfig.Url = value;
            }
        }

        /// <summary>
        /// The application family this application is a part of. For example "csdesktop".
        /// </summary>
        public static string ApplicationFamily
        {
            get { return legacySingleConfig.ApplicationFamily; }
            set
            {
                legacySingleConfig.ApplicationFamily = value;
            }
        }

        /// <summary>
        /// The internal conversions mode for uploading
        /// </summary>
        public static bool InternalConversionsMode
        {
            get { return legacySingleConfig.InternalConversionsMode; }
            set { legacySingleConfig.InternalConversionsMode = value; }
        }

        /// <summary>
        /// Whether the configuration belongs to a unique, key-based token set.
        /// </summary>
        public static bool IsUniqueTokenSet
        {
            get { return legacySingleConfig.IsUniqueTokenSet; }
            set { legacySingleConfig.IsUniqueTokenSet = value; }
        }

        /// <summary>
        /// URL to validate the multi factors. Obsolete value.
        /// </summary>
        [Obsolete("The property is not supported in authenticator DLL V2. Setting a value of this property does nothing")]
        public static string FactorsUrl
        {
            get { return legacySingleConfig.FactorsUrl; }
            set { legacySingleConfig.FactorsUrl = value; }
        }

        /// <summary>
        /// Overall amount of inactivity after which the user is logged out.
        /// The value is never more than 1800 seconds (30 minutes), which is also the default.
        /// </summary>
        public static long InactivityTimeoutSeconds
        {
            get { return legacySingleConfig.InactivityTimeoutSeconds; }
            set { legacySingleConfig.InactivityTimeoutSeconds = value; }
        }

        /// <summary>
        /// The number of seconds of inactivity when to show a warning. So that the user can stay logged in.
        /// The value is never more than half of InactivityTimeoutSeconds.
        /// </summary>
        public static long InactivityWarningSeconds
        {
            get { return legacySingleConfig.InactivityWarningSeconds; }
            set { legacySingleConfig.InactivityWarningSeconds = value; }
        }

        /// <summary>
        /// Number of seconds to wait between checks whether the session is inactive.
        /// The value is at least 1 and never more than a tenth of InactivityTimeoutSeconds.
        /// </summary>
        public static long InactivityTimeoutCheckSeconds
        {
            get { return legacySingleConfig.InactivityTimeoutCheckSeconds; }
            set { legacySingleConfig.InactivityTimeoutCheckSeconds = value; }
        }

        /// <summary>
        /// The maximum amount of seconds after which the user is forcibly logged out. 24 hours is the maximum.
        /// </summary>
        public static long ForceLoginTimeoutSeconds
        {
            get { return legacySingleConfig.ForceLoginTimeoutSeconds; }
            set { legacySingleConfig.ForceLoginTimeoutSeconds = value; }
        }

        /// <summary>
        /// The interval checking for forced login.
        /// The value is at least 1 and never more than a tenth of ForceLoginTimeoutSeconds.
        /// </summary>
        public static long ForceLoginTimeoutCheckSeconds
        {
            get { return legacySingleConfig.ForceLoginTimeoutCheckSeconds; }
            set { legacySingleConfig.ForceLoginTimeoutCheckSeconds = value; }
        }

        /// <summary>
        /// How close to the forced login the session still counts as active. Never more than 900 seconds.
        /// </summary>
        public static long ForceLoginStillActiveSeconds
        {
            get { return legacySingleConfig.ForceLoginStillActiveSeconds; }
            set { legacySingleConfig.ForceLoginStillActiveSeconds = value; }
        }

        /// <summary>
        /// Whether to validate online content. Obsolete value.
        /// </summary>
        [Obsolete("The property is not supported in authenticator DLL V2. Setting a value of this property does nothing")]
        public static bool ValidateOnlineContent
        {
            get { return legacySingleConfig.ValidateOnlineContent; }
            set { legacySingleConfig.ValidateOnlineContent = value; }
        }

        /// <summary>
        /// How long until a validateOnlineContent content session would self-quit. At least 20 seconds.
        /// </summary>
        [Obsolete("The property is not supported in authenticator DLL V2. Setting a value of this property does nothing")]
        public static long OnlineTimeoutSeconds
        {
            get { return legacySingleConfig.OnlineTimeoutSeconds; }
            set { legacySingleConfig.OnlineTimeoutSeconds = value; }
        }

        /// <summary>
        /// Whether to use an aliveness test message.
        /// </summary>
        public static bool UseAlivenessTestMessage
        {
            get { return legacySingleConfig.UseAlivenessTestMessage; }
            set { legacySingleConfig.UseAlivenessTestMessage = value; }
        }

        /// <summary>
        /// Skip the initial login of VO.
        /// </summary>
        public static bool SkipInitialLoginIsVO
        {
            get { return legacySingleConfig.SkipInitialLoginIsVO; }
            set { legacySingleConfig.SkipInitialLoginIsVO = value; }
        }

        /// <summary>
        /// The location where the authenticator will find the JWT token file.
        /// </summary>
        public static string JWTAccessPathInitialLoginIsVO
        {
            get { return legacySingleConfig.JWTAccessPathInitialLoginIsVO; }
            set { legacySingleConfig.JWTAccessPathInitialLoginIsVO = value; }
        }

        /// <summary>
        /// The location where the authenticator will find the private key file.
        /// </summary>
        public static string PrivateKeyPathInitialLoginIsVO
        {
            get { return legacySingleConfig.PrivateKeyPathInitialLoginIsVO; }
            set { legacySingleConfig.PrivateKeyPathInitialLoginIsVO = value; }
        }

        /// <summary>
        /// Whether to skip single sign on or not.
        /// </summary>
        public static bool SkipSingleSignOn {
            get { return legacySingleConfig.SkipSingleSignOn; }
            set { legacySingleConfig.SkipSingleSignOn = value; }
        }

        /// <summary>
        /// The application window handle to use.
        /// </summary>
        public static IntPtr ForceApplicationWindowHandle
        {
            get { return legacySingleConfig.ForceApplicationWindowHandle; }
            set { legacySingleConfig.ForceApplicationWindowHandle = value; }
        }


        /// <summary>
        /// The region of deployment. Setting it also sets the site and the service provider.
        /// </summary>
        public static string Region
        {
            get { return legacySingleConfig.Region; }
            set { legacySingleConfig.Region = value; }
        }

        /// <summary>
        /// This is a combination of culture and language.
        /// </summary>
        public static string Locale
        {
            get { return legacySingleConfig.Locale; }
            set
            {
                try
                {
                    // The culture is built before the locale is stored. An unknown culture name
                    // throws here, and legacySingleConfig.Locale then keeps its old value.
                    Localization.Culture = new CultureInfo(value);
                    legacySingleConfig.Locale = value;
                }
                catch (Exception e)
                {
                    // Failures are only logged, so a caller sees no exception and must read Locale
                    // back to detect a rejected value.
                    log.LogError("Set Locale failed with exception: " + e.Message);
                }
            }
        }

        public static bool IsLogoutLaunchReason
        {
            get { return legacySingleConfig.IsLogoutLaunchReason; }
            // Only code in this assembly can set this flag. Consumers can only read it.
            internal set { legacySingleConfig.IsLogoutLaunchReason = value; }
        }

        /// <summary>
        /// Provide callbacks for the following events.
        /// </summary>
        public static Events Callback
        {
            // With no callback assigned, each read returns a new no-op sink instead of null.
            // Callers can therefore invoke events without a null check.
            get { return legacySingleConfig.Callback ?? new EventsSink(); }
            set { legacySingleConfig.Callback = value; }
        }

        /// <summary>
        /// The full session data. Present if you're authenticated.
        /// </summary>
        public static SolbenorSession Session
        {
            get { return legacySingleConfig.Session; }
        }

        /// <summary>
        /// Controls whether offline mode is enabled for applications.
        /// </summary>
        public static bool OfflineModeAllowed
        {
            get { return legacySingleConfig.OfflineModeAllowed; }
            set { legacySingleConfig.OfflineModeAllowed = value; }
        }

        /// <summary>
        /// Controls whether the status link is visible.
        /// </summary>
        public static bool StatusLinkVisible
        {
            get { return legacySingleConfig.StatusLinkVisible; }
            set { legacySingleConfig.StatusLinkVisible = value; }
        }

        /// <summary>
        /// The application family logo can be displayed as branding on app-specific login dialogs.
        /// </summary>
        public static string ApplicationFamilyLogoPath
        {
            get { return legacySingleConfig.ApplicationFamilyLogoPath; }
            set { legacySingleConfig.ApplicationFamilyLogoPath = value; }
        }

        /// <summary>
        /// The help link can be used for app-specific help or separate support materials.
        /// </summary>
        public static string HelpLinkUrl
        {
            get { return legacySingleConfig.HelpLinkUrl; }
            set { legacySingleConfig.HelpLinkUrl = value; }
        }

        /// <summary>
        /// Link to the system status page.
        /// </summary>
        public static string SystemStatusLinkUrl
        {
            get { return legacySingleConfig.SystemStatusLinkUrl; }
            set { legacySingleConfig.SystemStatusLinkUrl = value; }
        }

        /// <summary>
        /// Text to include on the offline mode banner's informational helper popup.
        /// </summary>
        public static string OfflineDialogContactText
        {
            get { return legacySingleConfig.OfflineDialogContactText; }
            set { legacySingleConfig.OfflineDialogContactText = value; }
        }

        /// <summary>
        /// Synchronously show the login page or perform single-sign-on if possible.
        /// Set all of the parameter values before calling this.
        /// </summary>
        public static void Run()
        {
            // In trial mode no manager is created and sign-in never runs.
            if(!IsTrial)
            {
                if (manager == null)
                {
                    // The manager is created once, lazily, and receives the shared bundle itself
                    // rather than a copy.
                    manager = new Manager(legacySingleConfig);
                }
                // Later calls reuse the same manager and run it again with the initial-login
                // reason.
                manager.Run(LaunchReason.InitialLogin);
            }
        }

        /// <summary>
        /// Returns the currently used SSO JwtToken
        /// </summary>
        public static string GetSSOJwtTokenForVOBackgroundDownload(int durationMilliseconds)
        {
            if (!IsTrial)
            {
                // This may create the singleton manager without running sign-in first.
                if (manager == null)
                {
                    manager = new Manager(legacySingleConfig);
                }
                return manager.GetSSOJwtTokenForVOBackgroundDownload(durationMilliseconds);
            }
            // Trial mode always yields an empty token.
            return string.Empty;
        }

        /// <summary>
        /// Call whenever some user activity happened and the inactivity timer must be reset.
        /// If the user has not been logged in yet, calling this has no effect.
        /// </summary>
        public static void MarkStillActive()
        {
            // Before Run or another manager-creating call this does nothing, as described above.
            if (manager != null)
            {
                manager.MarkStillActive();
            }
        }

        /// <summary>
        /// Logout. Can be called from the consuming application as a result of the user deciding to do exactly that.
        /// </summary>
        public static void Logout()
        {
            // In trial mode, or before a manager exists, Logout does nothing.
            if (!IsTrial)
            {
                if (manager != null)
                {
                    manager.Logout();
                }
            }
        }

        /// <summary>
        /// See "GetSolbenorToken()".
        /// </summary>
        /// <returns>The Solbenor token.</returns>
        public static string GetSolbenorTokenFresh()
        {
            if (!IsTrial)
            {
                // The token getters never create a manager. Before one exists they return an empty
                // string.
                if (manager != null)
                {
                    return manager.GetSolbenorTokenFresh();
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// See "GetSolbenorTokenFresh()".
        /// </summary>
        public static string GetSolbenorToken(bool isElevatedOperation)
        {
            if (!IsTrial)
            {
                if (manager != null)
                {
                    return manager.GetSolbenorToken(isElevatedOperation, false);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// See "GetSolbenorTokenFresh()".
        /// </summary>
        public static string GetSolbenorTokenSilently()
        {
            if (!IsTrial)
            {
                if (manager != null)
                {
                    // The silent variant always passes false for elevation and true for the silent
                    // flag.
                    return manager.GetSolbenorToken(false, true);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// See "ValidateSolbenorJwtToken" which is the JWT token method.
        /// </summary>
        public static bool ValidateSolbenorToken(string token)
        {
            if (!IsTrial)
            {
                if (manager != null)
                {
                    return manager.ValidateSolbenorToken(token);
                }
            }

            // With no manager, or in trial mode, every token counts as invalid.
            return false;
        }

        /// <summary>
        /// Get the solbenor JWT token.
        /// </summary>
        /// <returns>The solbenor JWT token.</returns>
        public static string GetSolbenorJwtToken(bool isElevatedOperation)
        {
            if (!IsTrial)
            {
                if (manager != null)
                {
                    return manager.GetSolbenorJwtToken(isElevatedOperation);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Validate an Solbenor JWT token against the firm id.
        /// </summary>
        /// <param name="token">The JWT token to validate.</param>
        public static bool ValidateSolbenorJwtToken(string token)
        {
            if (!IsTrial)
            {
                if (manager != null)
                {
                    // The current shared firmId is passed at call time, so a change to firmId
                    // affects the next validation.
                    return manager.ValidateSolbenorJwtToken(token, firmId);
                }
            }

            return false;
        }

        /// <summary>
        /// Get the CIAM (Auth0) access token tied to the session.
        /// </summary>
        public static string GetCiamAccessToken(bool isElevatedOperation)
        {
            if (!IsTrial)
            {
                if (manager != null)
                {
                    return manager.GetAuth0AccessToken(isElevatedOperation, false);
                }
            }
            return string.Empty;
        }
        
        /// <summary>
        /// See "GetCiamAccessToken(bool isElevatedOperation)". Same.
        /// </summary>
        public static string GetCiamAccessTokenSilently()
        {
            if (!IsTrial)
            {
                if (manager != null)
                {
                    // The silent variant always requests a non-elevated token.
                    return manager.GetAuth0AccessToken(false, true);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get a unique key value to be as a companion to getting the Solbenor token.
        /// </summary>
        /// <returns>The key.</returns>
        public static string GenerateKey()
        {
            // A new GUID string is returned on every call. Reusing one key returns the same token
            // set, and a new key starts a separate one.
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Get a unique Solbenor token which is not affected by the singleton GetSolbenorToken.
        /// </summary>
        /// <returns>The unique solbenor token.</returns>
        public static string GetUniqueSolbenorTokenByKey(string key, bool isElevatedOperation)
        {
            // A null key is rejected before the dictionary lookup, which would throw on a null
            // key.
            if (key == null)
            {
                return string.Empty;
            }
            // Creates a manager for a new key on first use. Each key keeps its own tokens,
            // independent of the singleton manager.
            Manager manager = GetOrCreateUniqueManager(key);
            // lock this declared variable, it has a copy of the reference
            lock (manager)
            {
                return manager.GetSolbenorToken(isElevatedOperation, false);
            }
        }

        /// <summary>
        /// See "GetUniqueSolbenorTokenByKey(string key, bool isElevatedOperation)". Same.
        /// </summary>
        public static string GetUniqueSolbenorTokenByKeySilently(string key)
        {
            if (key == null)
            {
                return string.Empty;
            }
            // Unlike the non-silent variant, this never creates a manager. An unknown key returns
            // an empty string and starts no sign-in.
            if (TryGetUniqueManager(key, out var manager))
            {
                // lock this declared variable, it has a copy of the reference
                lock (manager)
                {
                    return manager.GetSolbenorToken(false, true);
                }
            }
            else {
                
                // No manager for this key yet, so there is no token.
                return string.Empty;
            }
        }

        /// <summary>
        /// Get a unique CIAM access token which is not affected by the singleton GetCiamAccessToken.
        /// </summary>
            public static string GetUniqueCiamAccessTokenByKey(string key, bool isElevatedOperation)
        {
            if (key == null)
            {
                return string.Empty;
            }
            // Creates a manager for a new key on first use, the same way as
            // GetUniqueSolbenorTokenByKey.
            Manager manager = GetOrCreateUniqueManager(key);
            lock (manager)
            {
                return manager.GetAuth0AccessToken(isElevatedOperation, false);
            }
        }

        /// <summary>
        /// See "GetUniqueCiamAccessTokenByKey(string key, bool isElevatedOperation)". Same.
        /// </summary>
        public static string GetUniqueCiamAccessTokenByKeySilently(string key)
        {
            if (key == null)
            {
                return string.Empty;
            }
            // Never creates a manager. An unknown key gives an empty string.
            if (TryGetUniqueManager(key, out var manager))
            {
                // lock this declared variable, it has a copy of the reference
                lock (manager)
                {
                    return manager.GetAuth0AccessToken(false, true);
                }
            }
            else
            {
                // No manager for this key yet, so there is no token.
                return string.Empty ;
            }
        }

        /// <summary>
        /// Get the manager for the given key, creating one from a copy of the configuration
        /// without any tokens or session if there is none yet.
        /// </summary>
        private static Manager GetOrCreateUniqueManager(string key)
        {
            lock (uniqueAuthentications)
            {
                if (!uniqueAuthentications.TryGetValue(key, out Manager manager))
                {
                    // The copy takes the shared settings as they are when this key is first used.
                    // Later changes to the static properties do not reach a manager that already
                    // exists for the key.
                    ConfigurationBundle configCopy = legacySingleConfig.Clone();
                    // The token and session members are cleared so that the new set starts
                    // unauthenticated. Without this, the shallow copy would share the legacy session
                    // and tokens with the singleton.
                    configCopy.Auth0Tokens = null;
                    // The copy gets an empty string here rather than null.
                    configCopy.UDSLongToken = string.Empty;
                    // Only copies made here are marked as unique token sets. The shared bundle keeps
                    // whatever the caller gave IsUniqueTokenSet.
                    configCopy.IsUniqueTokenSet = true;
                    configCopy.Session = null;

                    manager = new Manager(configCopy);
                    // Add throws on a duplicate key. The TryGetValue check above is what normally
                    // keeps a key from being added twice.
                    uniqueAuthentications.Add(key, manager);
                }

                return manager;
            }
        }

        private static bool TryGetUniqueManager(string key, out Manager manager)
        {
            lock (uniqueAuthentications)
            {
                return uniqueAuthentications.TryGetValue(key, out manager);
            }
        }

        /// <summary>
        /// Revoke all tokens of the unique token set with the given key and forget it when that succeeded.
        /// </summary>
        /// <returns>Whether the tokens were revoked.</returns>
        public static bool RevokeUniqueTokenSet(string key)
        {
            // A null key is rejected before the lookup, which would throw on null.
            if (key == null)
            {
                return false;
            }
            if (TryGetUniqueManager(key, out var manager))
            {
                // lock this declared variable, it has a copy of the reference
                lock (manager)
                {
                    // Revocation runs under the same per-manager lock as the token getters for
                    // this key.
                    bool revoked = manager.RevokeAllTokens();
                    // The entry is removed only when revocation succeeds. On failure the key stays
                    // registered, so a later call can retry with the same manager.
                    if (revoked)
                    {
                        lock (uniqueAuthentications)
                        {
                            uniqueAuthentications.Remove(key);
                        }
                    }
                    return revoked;
                }
            }
            else
            {
                // An unknown key counts as not revoked, the same as a null key.
                return false;
            }
        }

        /// <summary>
        /// Whether the MFA privilege escalation can be run.
        /// </summary>
        public static bool CanRunMFAPrivilegeEscalation()
        {
            // This always returns true, so the check in RunMFAPrivilegeEscalation never stops the
            // call.
            return true;
        }

        /// <summary>
        /// Run the MFA privilege escalation.
        /// </summary>
        /// <returns>Whether the escalation succeeded.</returns>
        public static bool RunMFAPrivilegeEscalation()
        {
            if (!CanRunMFAPrivilegeEscalation())
            {
                return false;
            }
            // This returns false when no manager exists yet, before any escalation is attempted.
            if (manager == null || !manager.RunMFAPrivilegeEscalation())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A copy of the current settings.
        /// </summary>
        public static ConfigurationBundle SnapshotAsBundle()
        {
            // A shallow copy of the shared settings. Changing value members on it does not affect
            // Configure, but reference members such as Callback and Session are shared with it.
            return legacySingleConfig.Clone();
        }

        /// <summary>
        /// Persist the single sign on through environment variables.
        /// </summary>
        public static void EnvVarPersistSingleSignOn(int durationMilliseconds)
        {
            // Before a manager exists nothing is persisted.
            if (manager == null)
            {
                return;
            }
            manager.EnvVarPersistSingleSignOn(durationMilliseconds);
        }

        /// <summary>
        /// Run the password generator for the firm in the current locale.
        /// </summary>
        public static void RunPasswordGenerator()
        {
            // This uses the shared firmId and Locale as they are at call time. It does not depend
            // on whether a manager exists.
            CyvaVio.Authenticator.Desktop.PasswordGenerator.Configure.RunGenerator(firmId, Locale);
        }

        /// <summary>
        /// The last logged error.
        /// </summary>
        public static string GetLastError()
        {
            return Log.LastError;
        }

        /// <summary>
        /// Logout without user interaction.
        /// </summary>
        public static void LogoutSilently()
        {
            // This does nothing before a manager exists, and unlike Logout it does not check trial
            // mode.
            if (manager != null)
            {
                manager.LogoutSilently();
            }
        }

        /// <summary>
        /// Manage the TOTP settings.
        /// </summary>
        public static void ManageTotp()
        {
            // This does nothing before a manager exists.
            if (manager != null)
            {
                manager.ManageTotp();
            }
        }

        #endregion

        /// <summary>
        /// This is the no-op callback set used when no Callback is assigned. Every event is
        /// ignored, and CanTerminateApplication answers false.
        /// </summary>
        private class EventsSink : Events
        {
            /// <summary>
            /// When the login dialog window is opening. But not yet visible.
            /// </summary>
            public void LoginDialogOpening() { }

            /// <summary>
            /// When the login dialog window has closed. 
            /// </summary>
            public void LoginDialogClosed() { }

            /// <summary>
            /// When username and password were validated.
            /// </summary>
            public void UPValidatedNoPersist(string username, string password) { }

            /// <summary>
            /// When signing in completes.
            /// </summary>
            public void LoginSucceeded(string username, object loginData) { }

            /// <summary>
            /// When signing in completes, with the JWT.
            /// </summary>
            public void LoginSucceededWithJWT(string username, object loginData, string jwt) { }

            /// <summary>
            /// When the long UDS token is updated in the session.
            /// </summary>
            public void UDSLongTokenUpdated(string UDSLongToken) { }

            /// <summary>
            /// Check if a session timeout can terminate the application.
            /// </summary>
            public bool CanTerminateApplication() => false;

            /// <summary>
            /// Terminate the application.
            /// </summary>
            public void TerminateApplication() {}
        }
    }
}
