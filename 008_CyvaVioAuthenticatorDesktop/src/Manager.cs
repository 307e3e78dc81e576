using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using CyvaVio.Authenticator.Desktop.Auth0;
using CyvaVio.Authenticator.Desktop.Encryptors;
using CyvaVio.Authenticator.Desktop.Enums;
using CyvaVio.Authenticator.Desktop.Interfaces;
using CyvaVio.Authenticator.Desktop.SecurityServices;
using CyvaVio.Authenticator.Desktop.SSO;
using CyvaVio.Authenticator.Desktop.TOTP;
using CyvaVio.Authenticator.Desktop.Utilities;

namespace CyvaVio.Authenticator.Desktop
{
    /// <summary>
    /// Runs the sign-in for one ConfigurationBundle: creates the login dialog (and through it the
    /// offline and TOTP screens), keeps the tokens it yields, refreshes them, watches inactivity and
    /// the forced re-login period, and signs out. A trial configuration never signs in.
    /// </summary>
    internal class Manager : IAlternateAuthenticationLifetime
    {
        private static readonly Log log = new Log(typeof(Manager));
        private readonly ConfigurationBundle config;
        private readonly SecurityServicesUriFactory uriFactory;
        private readonly SecurityServicesClient client;
        private string jwt = string.Empty;
        private string userName = string.Empty;
        private DateTime lastActivityUtc = DateTime.UtcNow;
        private DateTime loginUtc = DateTime.UtcNow;
        private Timer inactivityTimer;
        private Timer forceLoginTimer;
        private InactivityWarningForm warningForm;
        private bool running;

        public Manager(ConfigurationBundle configurationBundle)
        {
            config = configurationBundle ?? throw new ArgumentNullException(nameof(configurationBundle));
            uriFactory = new SecurityServicesUriFactory(config);
            client = new SecurityServicesClient(uriFactory);
        }

        /// <summary>
        /// Shows the login dialog for the reason (a VO user with a stored refresh token is signed in
        /// without it) and then starts the inactivity and forced re-login checks.
        /// </summary>
        public void Run(LaunchReason launchReason)
        {
            if (config.IsTrial || running)
            {
                return;
            }
            running = true;
            try
            {
                StopTimers();
                if (!(launchReason == LaunchReason.InitialLogin && TrySilentVOLogin()))
                {
                    using (var dialog = new LoginDialog(launchReason, config, jwt, userName, client, uriFactory, new OfflineModeScreensManager()))
                    {
                        var owner = config.ForceApplicationWindowHandle == IntPtr.Zero ? null : new WindowHandle(config.ForceApplicationWindowHandle);
                        dialog.ShowDialog(owner);
                        jwt = dialog.Jwt ?? string.Empty;
                        userName = dialog.UserName ?? userName;
                    }
                }
                loginUtc = lastActivityUtc = DateTime.UtcNow;
                UpdateSession();
                if (!config.SuppressTimeout)
                {
                    StartTimers();
                }
            }
            finally
            {
                running = false;
            }
        }

        private bool TrySilentVOLogin()
        {
            if (!config.IsVO || config.SkipInitialLoginIsVO || !VODataAccessor.TryGetRefreshToken(out var refreshToken))
            {
                return false;
            }
            try
            {
                RefreshTokens(refreshToken);
                SaveJwt(jwt, config);
                SaveRefreshTokenToVOFile(config.Auth0Tokens.RefreshToken);
                return true;
            }
            catch (Exception e)
            {
                log.LogError("VO sign-in with the stored token failed: " + e.Message);
                return false;
            }
        }

        private void RefreshTokens(string refreshToken)
        {
            client.EnsureSecurityServicesConfig();
            var auth0Tokens = client.RefreshAuth0AccessTokens(refreshToken);
            var tokens = client.GetSecurityServicesTokens(auth0Tokens.AccessToken, config.firmId);
            config.Auth0Tokens = auth0Tokens;
            config.UDSLongToken = tokens.UDSLongToken;
            jwt = tokens.JwtToken ?? string.Empty;
        }

        private void UpdateSession()
        {
            try
            {
                config.Session = client.GetSession(config.UDSLongToken);
            }
            catch (Exception e)
            {
                log.LogWarning("Reading the session failed: " + e.Message);
            }
        }

        public void MarkStillActive()
        {
            lastActivityUtc = DateTime.UtcNow;
            if (warningForm != null)
            {
                warningForm.Close();
            }
        }

        public void Logout()
        {
            Run(LaunchReason.Logout);
        }

        /// <summary>
        /// Ends the session and revokes the refresh token without any window.
        /// </summary>
        public void LogoutSilently()
        {
            StopTimers();
            RevokeAllTokens();
        }

        public bool RevokeAllTokens()
        {
            bool revoked = true;
            try
            {
                if (!string.IsNullOrEmpty(config.UDSLongToken))
                {
                    revoked &= client.DeleteSession(config.UDSLongToken);
                }
                var refreshToken = config.IsUniqueTokenSet ? config.Auth0Tokens?.RefreshToken : ReadRefreshToken();
                if (!string.IsNullOrEmpty(refreshToken))
                {
                    revoked &= client.RevokeRefreshToken(refreshToken);
                }
            }
            catch (Exception e)
            {
                log.LogError("Revoking tokens failed: " + e.Message);
                revoked = false;
            }
            jwt = string.Empty;
            config.UDSLongToken = string.Empty;
            config.Auth0Tokens = null;
            config.Session = null;
            SaveJwt(jwt, config);
            if (!config.IsUniqueTokenSet)
            {
                SaveRefreshTokenToUserFile(string.Empty);
            }
            return revoked;
        }

        /// <summary>
        /// The session token; when it is missing it is refreshed from the refresh token, and failing
        /// that (unless silent) the user signs in again. An elevated operation first asks for a
        /// second factor.
        /// </summary>
        public string GetSolbenorToken(bool isElevatedOperation, bool silently)
        {
            if (config.IsTrial)
            {
                return string.Empty;
            }
            if (isElevatedOperation && !silently && !RunMFAPrivilegeEscalation())
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(config.UDSLongToken))
            {
                TryRefresh();
            }
            if (string.IsNullOrEmpty(config.UDSLongToken) && !silently)
            {
                Run(LaunchReason.Error);
            }
            return config.UDSLongToken ?? string.Empty;
        }

        /// <summary>
        /// The session token after the service has confirmed it; an unaccepted token is refreshed.
        /// </summary>
        public string GetSolbenorTokenFresh()
        {
            if (!ValidateSolbenorToken(config.UDSLongToken))
            {
                config.UDSLongToken = string.Empty;
            }
            return GetSolbenorToken(false, false);
        }

        public bool ValidateSolbenorToken(string token)
        {
            try
            {
                return client.GetSession(token) != null;
            }
            catch (Exception e)
            {
                log.LogError("Validating the session token failed: " + e.Message);
                return false;
            }
        }

        public string GetSolbenorJwtToken(bool isElevatedOperation)
        {
            if (isElevatedOperation && !RunMFAPrivilegeEscalation())
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(jwt))
            {
                GetSolbenorToken(false, false);
            }
            return jwt ?? string.Empty;
        }

        public bool ValidateSolbenorJwtToken(string token, string firmId)
        {
            try
            {
                return client.ValidateJwt(token, firmId);
            }
            catch (Exception e)
            {
                log.LogError("Validating the JWT failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The provider access token, refreshed when it has expired (or is missing).
        /// </summary>
        public string GetAuth0AccessToken(bool isElevatedOperation, bool silently)
        {
            if (config.IsTrial)
            {
                return string.Empty;
            }
            if (isElevatedOperation && !silently && !RunMFAPrivilegeEscalation())
            {
                return string.Empty;
            }
            var data = config.Auth0Tokens?.AccessTokenExtractedData;
            var expired = data != null && DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= data.Exp;
            if (config.Auth0Tokens == null || expired)
            {
                TryRefresh();
            }
            if (config.Auth0Tokens == null && !silently)
            {
                Run(LaunchReason.Error);
            }
            return config.Auth0Tokens?.AccessToken ?? string.Empty;
        }

        private void TryRefresh()
        {
            var refreshToken = config.IsUniqueTokenSet ? config.Auth0Tokens?.RefreshToken : ReadRefreshToken();
            if (string.IsNullOrEmpty(refreshToken))
            {
                return;
            }
            try
            {
                RefreshTokens(refreshToken);
                if (!config.IsUniqueTokenSet)
                {
                    SaveRefreshTokenToUserFile(config.Auth0Tokens.RefreshToken ?? string.Empty);
                }
            }
            catch (Exception e)
            {
                log.LogError("Refreshing tokens failed: " + e.Message);
            }
        }

        /// <summary>
        /// Asks the user to confirm with a second factor; true when the new JWT says it passed.
        /// </summary>
        public bool RunMFAPrivilegeEscalation()
        {
            Run(LaunchReason.MFAPrivilegeEscalation);
            var extractor = new JWTExtractor(jwt);
            return extractor.IsWellFormed && extractor.MFA == Constants.JwtMfaClaimValue_Passed;
        }

        public string GetSSOJwtTokenForVOBackgroundDownload(int durationMilliseconds)
        {
            EnvVarPersistSingleSignOn(durationMilliseconds);
            return GetSolbenorJwtToken(false);
        }

        public void EnvVarPersistSingleSignOn(int durationMilliseconds)
        {
            new SingleSignOn(new UserData(), config).EnvVarPersist(durationMilliseconds);
        }

        /// <summary>
        /// Removes a paired authenticator app when one is set up; otherwise starts the pairing.
        /// </summary>
        public void ManageTotp()
        {
            if (new TotpSecretManager().IsTotpSecretStored())
            {
                using (var screen = new TotpRemovalScreen())
                {
                    screen.ShowDialog();
                }
            }
            else
            {
                using (var screen = new TotpSetupScreen(new QRCoderAdapter(), new OtpNetAdapter(), new OtpBase32EncoderAdapter()))
                {
                    screen.ShowDialog();
                }
            }
        }

        private void StartTimers()
        {
            inactivityTimer = new Timer { Interval = (int)Math.Min(int.MaxValue, config.InactivityTimeoutCheckSeconds * 1000) };
            inactivityTimer.Tick += (s, e) => CheckInactivity();
            inactivityTimer.Start();
            forceLoginTimer = new Timer { Interval = (int)Math.Min(int.MaxValue, config.ForceLoginTimeoutCheckSeconds * 1000) };
            forceLoginTimer.Tick += (s, e) => CheckForceLogin();
            forceLoginTimer.Start();
        }

        private void StopTimers()
        {
            inactivityTimer?.Dispose();
            inactivityTimer = null;
            forceLoginTimer?.Dispose();
            forceLoginTimer = null;
        }

        /// <summary>
        /// Warns in the last InactivityWarningSeconds, then signs the user out for inactivity.
        /// </summary>
        private void CheckInactivity()
        {
            var idle = (long)(DateTime.UtcNow - lastActivityUtc).TotalSeconds;
            var left = config.InactivityTimeoutSeconds - idle;
            if (left <= 0)
            {
                warningForm?.Close();
                Run(LaunchReason.NoActivity);
            }
            else if (left <= config.InactivityWarningSeconds && config.DisplayInactivityWarning)
            {
                if (warningForm == null)
                {
                    var owner = config.ForceApplicationWindowHandle == IntPtr.Zero ? null : new WindowHandle(config.ForceApplicationWindowHandle);
                    warningForm = new InactivityWarningForm(owner, config);
                    warningForm.FormClosed += (s, e) => warningForm = null;
                    warningForm.Show();
                    inactivityTimer.Interval = Constants.InactivityWarningCheckSeconds * 1000;
                }
                warningForm.SecondsUntilNoActivity = left;
            }
            else if (inactivityTimer != null)
            {
                inactivityTimer.Interval = (int)Math.Min(int.MaxValue, config.InactivityTimeoutCheckSeconds * 1000);
            }
        }

        private void CheckForceLogin()
        {
            if ((DateTime.UtcNow - loginUtc).TotalSeconds >= config.ForceLoginTimeoutSeconds)
            {
                Run(LaunchReason.ForceLogin);
            }
        }

        public void Dispose()
        {
            StopTimers();
            warningForm?.Close();
        }

        public static void SaveJwt(string jwt, ConfigurationBundle configurationBundle)
        {
            if (!configurationBundle.IsUniqueTokenSet)
            {
                new UserData().Set(Constants.UserKeyJwtToken, jwt ?? string.Empty);
            }
        }

        /// <summary>
        /// Records the sign-in for other programs of this user (single sign-on).
        /// </summary>
        public static void SaveLogin(Type caller, string username, dynamic loginData, ConfigurationBundle configurationBundle)
        {
            string email = string.Empty, token = string.Empty;
            try
            {
                email = (string)loginData.data.decodedToken.email ?? string.Empty;
                token = (string)loginData.data.token ?? string.Empty;
            }
            catch (Exception e)
            {
                new Log(caller).LogWarning("SaveLogin: incomplete login data: " + e.Message);
            }
            new SingleSignOn(new UserData(), configurationBundle).SaveLogin(username, email, token);
        }

        public static void SaveRefreshTokenToVOFile(string refreshToken)
        {
            VODataAccessor.TrySetRefreshToken(refreshToken);
        }

        /// <summary>
        /// Keeps the refresh token in the user's data file, encrypted for the current Windows user;
        /// an empty token removes it.
        /// </summary>
        public static void SaveRefreshTokenToUserFile(string refreshToken)
        {
            var userData = new UserData();
            if (string.IsNullOrEmpty(refreshToken))
            {
                userData.Remove(Constants.UserKeyRefreshToken);
                return;
            }
            var encrypted = DPEncryptor.Encrypt(Encoding.UTF8.GetBytes(refreshToken), DataProtectionScope.CurrentUser);
            userData.Set(Constants.UserKeyRefreshToken, Convert.ToBase64String(encrypted));
        }

        public static string ReadRefreshToken()
        {
            var stored = new UserData().Get(Constants.UserKeyRefreshToken);
            if (string.IsNullOrEmpty(stored))
            {
                return string.Empty;
            }
            return Encoding.UTF8.GetString(DPEncryptor.Decrypt(Convert.FromBase64String(stored), DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// Which of the known sites (production, QED, demo, CI of any region) the URL points at.
        /// </summary>
        public static EnvironmentEnum GetEnvironmentViaUrl(string url)
        {
            var site = (url ?? string.Empty).Trim().TrimEnd('/').ToLowerInvariant();
            if (site == Constants.Environment.Prod || site == Constants.Environment.ProdCanada || site == Constants.Environment.ProdUK)
                return EnvironmentEnum.PROD;
            if (site == Constants.Environment.Qed || site == Constants.Environment.QedCanada || site == Constants.Environment.QedUK)
                return EnvironmentEnum.QED;
            if (site == Constants.Environment.Demo || site == Constants.Environment.DemoCanada || site == Constants.Environment.DemoUK)
                return EnvironmentEnum.DEMO;
            if (site == Constants.Environment.Ci || site == Constants.Environment.CiCanada || site == Constants.Environment.CiUK)
                return EnvironmentEnum.CI;
            return EnvironmentEnum.UNKNOWN;
        }

        public static bool IsNonProdEnvironment(EnvironmentEnum environment)
        {
            return environment != EnvironmentEnum.PROD;
        }

        private sealed class WindowHandle : IWin32Window
        {
            public WindowHandle(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
