/*
 * Holds the shared constants for the authenticator: service hosts and relative API paths, timer
 * durations, keys for stored user data and single sign-on entries, JWT claim names and values,
 * query-parameter names, and environment-variable names. Other classes read these values.
 * InactivityWarningForm swaps the application-name placeholder in its caption, Log compares the
 * log environment variable with the trace value, and VODataAccessor expands the file-path
 * templates. Members marked Obsolete carry the not-supported message, so any reference to them
 * raises a warning. ProcessGuid is the only value computed at run time; every other member is a
 * compile-time constant.
 */
using System;

namespace CyvaVio.Authenticator.Desktop
{
    internal static class Constants
    {
        /// <summary>
        /// Ends with a slash, so relative paths that have no leading slash, like those below, can
        /// be appended directly with a single separator; DefaultFactorsUrl is built this way.
        /// </summary>
        public const string DefaultAuthHost = "https://portal-us.example/";
        /// <summary>
        /// Attribute arguments must be constants, which is why these descriptions are const
        /// strings; NotSupportedConstantDescription is the text attached to every Obsolete member
        /// in this class.
        /// </summary>
        public const string NotSupportedConstantDescription = "The constant is not supported in authenticator DLL V2";
        public const string NotSupportedPropertyDescription = "The property is not supported in authenticator DLL V2. Setting a value of this property does nothing";
        public const string NotSupportedFieldDescription = "The field is not supported in authenticator DLL V2. Setting a value of this field does nothing";

        /// <summary>
        /// Any reference to this member produces a warning with the not-supported text; the value
        /// itself is still available.
        /// </summary>
        [Obsolete(NotSupportedConstantDescription)]
        public const string DefaultSessionPath = "api/security/v1/oidc/auth-code/session";
        /// <summary>
        /// These API paths are relative and have no leading slash, matching a base host that ends
        /// in a slash.
        /// </summary>
        public const string DefaultSessionLogoutPath = "api/security/v1/sessions/logout";
        public const string DefaultSessionUDSPath = "api/security/v1/sessions";
        public const string DefaultAuth0Domain = ".auth.example";
        public const string DefaultAuth0AccessTokenPath = "oauth/token";
        public const string DefaultAuth0RevokeRefreshTokenPath = "oauth/revoke";
        public const string DefaultJwtValidationPath = "api/security/v1/jwt";
        public const string LogoutPipeName = @"pipe-csdesktop-logout";
        public const string DefaultApplicationFamily = "csdesktop";
        /// <summary>
        /// Composite format string with two slots: {0} sits inside the path and {1} is the value of
        /// the lang query parameter, so callers must pass both arguments to string.Format.
        /// </summary>
        public const string DefaultSecurityServiceConfigPath = "api/security/v1/desktop/{0}/config?lang={1}";
        public const string DefaultSecurityServiceTokensPath = "api/security/v1/desktop/{0}/tokens";
        public const string OnlineLoginUrlCA = "https://portal-ca.example/";
        public const string OnlineLoginUrlUK = "https://portal-uk.example/";
        public const string DefaultHelpUrl = "https://help.example/ua/login_security/cs_us_en/2fa-overview.htm";
        public const string DefaultStatusUrl = "https://status.example/";
        /// <summary>
        /// Custom URI schemes: one default plus regional variants, with separate English and French
        /// schemes for Canada.
        /// </summary>
        public const string DefaultRedirectCustomUriScheme = "com.cyvavio.csdesktop";
        public const string RedirectCustomUriSchemeCAEn = "com.cyvavio.dtendesktop";
        public const string RedirectCustomUriSchemeCAFr = "com.cyvavio.dtfrdesktop";
        public const string RedirectCustomUriSchemeUK = "com.cyvavio.digitadesktop";
        public const string DefaultBrowserHandlerName = "CyvaVio.Authenticator.Desktop.BrowserHandler.exe";
        public const string totpIssuer = "CyvaVio";
        /// <summary>
        /// Same text as InactivityWarningForm_ApplicationNameVariable, so one replacement routine
        /// handles both.
        /// </summary>
        public const string totpSetupScreenAppNamePlaceholder = "{{ApplicationName}}";

        [Obsolete(NotSupportedConstantDescription)]
        public const string DefaultFactorsUrl = DefaultAuthHost + "api/mfa/v1/factors";
        /// <summary>
        /// Verbatim string, so the backslashes are literal path separators and the folder path ends
        /// with a separator.
        /// </summary>
        public const string DefaultVODataFolder = @"Y:\VOSystem\";
        public const string JWTAccessPathInitialLoginIsVO_Variable_FirmID = "{{Configure.firmId}}";
        public const string JWTAccessPathInitialLoginIsVO_Variable_Username = "{{Environment.Username}}";
        public const string DefaultPrivateKeyPathInitialLoginIsVO = DefaultVODataFolder + JWTAccessPathInitialLoginIsVO_Variable_Username + ".PrivateKey.enc";
        public const string DefaultJWTAccessPathInitialLoginIsVO = DefaultVODataFolder + JWTAccessPathInitialLoginIsVO_Variable_Username + ".jwt.enc";

        public const bool DefaultSkipSingleSignOn = false;
        /// <summary>
        /// 1800 seconds is 30 minutes. With a 180-second warning, InactivityWarningForm takes its
        /// branch for 120 seconds or more and shows 180 / 60 = 3 followed by the localized minutes
        /// text.
        /// </summary>
        public const int DefaultInactivityTimeoutSeconds = 1800;
        public const int DefaultInactivityWarningSeconds = 180;
        public const int InactivityWarningCheckSeconds = 1;
        /// <summary>
        /// Reuses the warning length, so by default the timeout check runs every 180 seconds.
        /// </summary>
        public const int DefaultInactivityTimeoutCheckSeconds = DefaultInactivityWarningSeconds;
        public const int DefaultForceLoginTimeoutSeconds = 24 * 60 * 60; // if OIDC step goes longer then this timeout user will be forced to enter password again
        /// <summary>
        /// 86400 / 10 = 8640 seconds, which is 2.4 hours between force-login checks.
        /// </summary>
        public const int DefaultForceLoginTimeoutCheckSeconds = DefaultForceLoginTimeoutSeconds / 10;
        /// <summary>
        /// 900 seconds, which keeps it below the 8640-second check interval.
        /// </summary>
        public const int DefaultForceLoginStillActiveSeconds = 15 * 60; // should be marked as still active earlier then DefaultForceLoginTimeoutCheckSeconds
        [Obsolete(NotSupportedConstantDescription)]
        public const int DefaultOnlineTimeoutSeconds = 20;
        public const int WaitingTimeForAuth0Flow = 5;
        public const int WaitingTimeForAuth0LogoutSeconds = 15;
        public const int CloseDialogAfterLoginTimeout = 500;
        public const int TotpRemovalSuccessScreenTimeout = 5000;
        public const int Auth0SilentLogoutRequestTimeoutSeconds = 3;
        public const int TimeoutDisableValue = -999;
        public const int MaxServicePointIdleTimeMilliseconds = 50;
        public const int SecurityServicesRequestsDelayMilliseconds = 250;
        [Obsolete(NotSupportedConstantDescription)]
        public const bool DefaultValidateOnlineContent = false;

        public const string DefaultRegion = "US";
        public const string DefaultLocale = "en-US";
        public const string DefaultSuiteName = "CS Professional Suite";

        public const int SingleSignOnCheckFrequencyMilliseconds = 250;
        /// <summary>
        /// Integer division: 250 / 5 = 50 ms. A frequency that is not a multiple of 5 is truncated,
        /// for example 252 / 5 = 50.
        /// </summary>
        public const int SingleSignOnProcessUpdatedMaxWaitMilliseconds = SingleSignOnCheckFrequencyMilliseconds / 5;

        public const string SingleSignOnAlivenessTestMsg = "SSO_AlivenessTestMessage";
        public const int SingleSignOnAlivenessTestMsgResponse = 48879;
        public const int SingleSignOnAlivenessTestMsgWaitTimeoutInMilliseconds = 5000;

        public const int WindowAnimationDurationMilliseconds = 500;

        public const string UserDataFilename = "Auth.json";
        public const string UserDataSynchronizerName = "3ffa57a2-d438-4f55-afa8-52067d4b3d3b";
        /// <summary>
        /// The unchecked cast is needed because 0x80070020 is above int.MaxValue, so it is stored
        /// as a negative int. Log compares it with Marshal.GetHRForException to recognise a sharing
        /// violation.
        /// </summary>
        public const int ERROR_SHARING_VIOLATION = unchecked((int)0x80070020);
        /// <summary>
        /// Log sleeps this long between attempts and keeps retrying the log write while the same
        /// HResult recurs.
        /// </summary>
        public const int SharingViolationRetryMilliseconds = 100;
        /// <summary>
        /// static readonly rather than const because the value is generated at run time: it is
        /// created once per process and is different in each process.
        /// </summary>
        public static readonly string ProcessGuid = Guid.NewGuid().ToString();

        public const string CyvaVioCompany = "CyvaVio";

        public const string AuthenticatorProduct = "Authenticator.Desktop";
        public const string UserKeySuccessfulLogin = "SuccessfulLogin";
        public const string UserKeyEmailPrefix = "email:";
        public const string UserKeyLastSuccessfulUsername = "lastSuccessfulUid";
        public const string UserKeyJwtToken = "jwt_token";
        public const string UserKeyRefreshToken = "refresh_token";
        public const string UserKeyTotpSecret = "totp_secret";
        public const string UserKeyTotpPairingDate = "totp_pairing_date";

        /// <summary>
        /// Every activelogin key below starts with this text and ends with
        /// UserKeySingleSignOnDelimiter; keep them consistent if either part changes.
        /// </summary>
        public const string UserKeySingleSignOnStart = "activelogin-";
        public const string UserKeySingleSignOnDelimiter = ":";

        /// <summary>
        /// Equals UserKeySingleSignOnStart + "username" + UserKeySingleSignOnDelimiter, written out
        /// in full as a literal.
        /// </summary>
        public const string UserKeySingleSignOnUsernamePrefix = "activelogin-username:";
        public const string UserKeySingleSignOnEmailPrefix = "activelogin-email:";
        public const string UserKeySingleSignOnJWTPrefix = "activelogin-jwt:";
        public const string UserKeySingleSignOnUtcTimeTicksPrefix = "activelogin-utctimeticks:";
        public const string UserKeySingleSignOnHashPrefix = "activelogin-hash:";
        public const string UserKeySingleSignOnUseAlivenessTestMsgPrefix = "activelogin-usealivenesstestmsg:";

        /// <summary>
        /// A separate key set that includes the process name and start-time ticks and has its own
        /// hash key, distinct from UserKeySingleSignOnHashPrefix.
        /// </summary>
        public const string UserKeySingleSignOnV267ProcessNamePrefix = "activelogin-processname:";
        public const string UserKeySingleSignOnV267ProcessStartTimeTicksPrefix = "activelogin-processstarttimeticks:";
        public const string UserKeySingleSignOnV267HashPrefix = "activelogin-v267hash:";

        public const string SSOEnvVarKeyEndOfLifeUtcTicks = "sso.envvar-eolUtcTicks";
        public const string SSOEnvVarKeyHash = "sso.envvar-hash";
        public const string SSOEnvVarProcessIdWildcard = "*";

        public const string SSOHashInit = "616628830E604EA6864E27519D716131";

        /// <summary>
        /// Claim names read from the JWT. The four values below are the defined states of the mfa
        /// claim.
        /// </summary>
        public const string JwtUidClaimProperty = "uid";
        public const string JwtMfaClaimProperty = "mfa";
        public const string JwtMfaClaimValue_NotRequired = "not-required";
        public const string JwtMfaClaimValue_SetupRequired = "setup-required";
        public const string JwtMfaClaimValue_Pending = "pending";
        public const string JwtMfaClaimValue_Passed = "passed";

        /// <summary>
        /// Names only; each name is paired with a value when a query string is built.
        /// </summary>
        public const string QueryParameterAuthenticatorVersion = "v";
        public const string QueryParameterProcessGuid = "ProcessGuid";
        public const string QueryParameterFirmId = "firmId";
        public const string QueryParameterIsVO = "IsVO";
        public const string QueryParameterIsNetfirm = "IsNetfirm";
        public const string QueryParameterIsSolbenor = "IsSolbenor";
        public const string QueryParameterApplicationName = "applicationName";
        public const string QueryParameterSuiteName = "suiteName";
        public const string QueryParameterLocale = "locale";
        public const string QueryParameterIsTrial = "IsTrial";
        public const string QueryParameterLaunchReason = "launchReason";
        public const string QueryParameterDefaultUID = "uid";
        public const string QueryParameterInitialMachineLaunch = "initialMachineLaunch";
        public const string QueryParameterMachineId = "machineId";
        public const string QueryParameterOperatingSystemUID = "osUid";
        public const string QueryParameterOS_CurrentBuildNumber = "osCurrentBuildNumber";
        public const string QueryParameterOS_BuildLabEx = "osBuildLabEx";
        public const string QueryParameterOS_CSDVersion = "osCSDVersion";
        public const string QueryParameterOS_CurrentType = "osCurrentType";
        public const string QueryParameterOS_EditionID = "osEditionID";
        public const string QueryParameterOS_InstallationType = "osInstallationType";
        public const string QueryParameterOS_Bitness = "osBitness";
        public const string QueryParameterServiceProvider = "sp";
        /// <summary>
        /// The default service-provider value is the application family "csdesktop"; Canada and the
        /// UK use the two values below instead.
        /// </summary>
        public const string DefaultQueryParameterServiceProviderValue = DefaultApplicationFamily;
        public const string QueryParameterServiceProviderValueCA = "dtdesktop";
        public const string QueryParameterServiceProviderValueUK = "digitadesktop";

        public const bool DefaultInternalConversionsMode = false;

        /// <summary>
        /// All environment-variable names share a common prefix, and configuration overrides add a
        /// :Config: segment.
        /// </summary>
        public const string EnvironmentVariableSingleSignOnPersisted = "CyvaVio.Authenticator.Desktop:SingleSignOn:Persisted";
        public const string EnvironmentVariableLog = "CyvaVio.Authenticator.Desktop:Log";
        /// <summary>
        /// Log compares the log variable with this value ignoring case. On a match it also writes
        /// through Trace.WriteLine, with the type's full name as the category. File logging is
        /// decided separately.
        /// </summary>
        public const string EnvironmentVariableLogValueTrace = ":trace";
        public const string EnvironmentVariableInactivityTimeoutSeconds = "CyvaVio.Authenticator.Desktop:Config:InactivityTimeoutSeconds";
        public const string EnvironmentVariableInactivityWarningSeconds = "CyvaVio.Authenticator.Desktop:Config:InactivityWarningSeconds";
        public const string EnvironmentVariableInactivityTimeoutCheckSeconds = "CyvaVio.Authenticator.Desktop:Config:InactivityTimeoutCheckSeconds";
        public const string EnvironmentVariableForceLoginTimeoutSeconds = "CyvaVio.Authenticator.Desktop:Config:ForceLoginTimeoutSeconds";
        public const string EnvironmentVariableForceLoginTimeoutCheckSeconds = "CyvaVio.Authenticator.Desktop:Config:ForceLoginTimeoutCheckSeconds";
        public const string EnvironmentVariableForceLoginStillActiveSeconds = "CyvaVio.Authenticator.Desktop:Config:ForceLoginStillActiveSeconds";

        [Obsolete(NotSupportedConstantDescription)]
        public const string EnvironmentVariableConfigValidateOnlineContent = "CyvaVio.Authenticator.Desktop:Config:ValidateOnlineContent";
        [Obsolete(NotSupportedConstantDescription)]
        public const string EnvironmentVariableOnlineTimeoutSeconds = "CyvaVio.Authenticator.Desktop:Config:OnlineTimeoutSeconds";
        public const string EnvironmentVariableJWTAccessPathInitialLoginIsVO = "CyvaVio.Authenticator.Desktop:Config:JWTAccessPathInitialLoginIsVO";
        public const string EnvironmentVariablePrivateKeyPathInitialLoginIsVO = "CyvaVio.Authenticator.Desktop:Config:PrivateKeyPathInitialLoginIsVO";

        public const string EnvironmentVariableSkipSingleSignOn = "CyvaVio.Authenticator.Desktop:Config:SkipSingleSignOn";

        public const string EnvironmentVariableFirmId = "CyvaVio.Authenticator.Desktop:Config:FirmId";
        public const string EnvironmentVariableIsNetfirm = "CyvaVio.Authenticator.Desktop:Config:IsNetfirm";
        public const string EnvironmentVariableIsSolbenor = "CyvaVio.Authenticator.Desktop:Config:IsSolbenor";

        /// <summary>
        /// InactivityWarningForm replaces this with the configured applicationName, or with
        /// LoginDialog_ThisApp when that is null or whitespace.
        /// </summary>
        public const string InactivityWarningForm_ApplicationNameVariable = "{{ApplicationName}}";

        public const string PermissionsWarning_DataPath = "{{UserDataPath}}";

        /// <summary>
        /// Inside Constants, the bare name Environment resolves to this nested class, so code here
        /// must write System.Environment to reach the platform class. These hosts have no trailing
        /// slash, unlike DefaultAuthHost and the OnlineLoginUrl values.
        /// </summary>
        internal class Environment
        {
            internal const string Ci = "https://ci.portal-us.example";
            internal const string CiCanada = "https://ci.portal-ca.example";
            internal const string CiUK = "https://ci.portal-uk.example";
            internal const string Demo = "https://demo.portal-us.example";
            internal const string DemoCanada = "https://demo.portal-ca.example";
            internal const string DemoUK = "https://demo.portal-uk.example";
            internal const string Qed = "https://qed.portal-us.example";
            internal const string QedCanada = "https://qed.portal-ca.example";
            internal const string QedUK = "https://qed.portal-uk.example";
            internal const string Prod = "https://portal-us.example";
            internal const string ProdCanada = "https://portal-ca.example";
            internal const string ProdUK = "https://portal-uk.example";
        }

        /// <summary>
        /// Three license-type strings: two named types plus a default.
        /// </summary>
        internal static class LicenseType
        {
            internal const string Netfirm = "netfirm";
            internal const string Solbenor = "solbenor";
            internal const string Default = "default";
        }

        /// <summary>
        /// Named like the other environment variables, but under a :Test: segment instead of
        /// :Config:.
        /// </summary>
        public const string NonProdEnvironmentTestFlag = "CyvaVio.Authenticator.Desktop:Test:ForceInvalidAccessToken";

    }
}
