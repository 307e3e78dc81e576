/*
 * A WinForms sign-in window that runs authentication through the security services client and
 * stays on screen until a sign-in succeeds or the user agrees to quit. The constructor picks a
 * starting DialogStatus from the launch reason, may start a background logout, and sets query
 * parameters for the sign-in URL; without a unique token it also starts a timer that polls for
 * single sign-on using a stored refresh token. Interactive sign-in runs on a worker task,
 * optionally inside an embedded WebView2, and results return to the UI thread through Invoke and
 * ChangeStatus. The login, SSO and offline success paths all end in LoginSucceeded, which stores
 * the JWT, notifies Configure.Callback and arms a short auto-close timer. A thread message hook
 * and a WndProc override keep other windows of the thread disabled or non-activating, and keep the
 * dialog visible, while hidingAllowed is false.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using CyvaVio.Authenticator.Desktop.Auth0;
using CyvaVio.Authenticator.Desktop.BrowserHandlerHelpers;
using CyvaVio.Authenticator.Desktop.CustomUIControls;
using CyvaVio.Authenticator.Desktop.Enums;
using CyvaVio.Authenticator.Desktop.Interfaces;
using CyvaVio.Authenticator.Desktop.Localizations;
using CyvaVio.Authenticator.Desktop.Properties;
using CyvaVio.Authenticator.Desktop.SecurityServices;
using CyvaVio.Authenticator.Desktop.SSO;
using CyvaVio.Authenticator.Desktop.Utilities;
using Image = System.Drawing.Image;
using Timer = System.Timers.Timer;

namespace CyvaVio.Authenticator.Desktop;

/// <summary>
/// Each instance adds itself to the static windowCount between Load and FormClosed, so the static
/// IsRunning reports whether any login dialog is open.
/// </summary>
internal class LoginDialog : Form
{
    /// <summary>
    /// Shared with the caller and written back during the dialog's life: tokens, the long token,
    /// Session and the logout-launch flag all end up here.
    /// </summary>
    private ConfigurationBundle Configure { get; }

    /// <summary>
    /// True only for MFAPrivilegeEscalation launches; it goes to the login workflow and makes a
    /// completed sign-in end in AccountVerificationDone instead of AuthenticationSuccessful.
    /// </summary>
    private bool MFAOption { get; set; }

    /// <summary>
    /// Only ChangeStatus assigns this, and after AuthenticationSuccessful it no longer changes.
    /// </summary>
    private DialogStatus DialogStatus { get; set; }

    /// <summary>
    /// While false, HookProc keeps other windows disabled and no-activate and WndProc strips hide
    /// requests; it becomes true for MFA escalation launches or when a close is accepted.
    /// </summary>
    protected bool hidingAllowed;

    /// <summary>
    /// Kept in a field so the delegate given to SetWindowsHookEx stays referenced for as long as
    /// the native hook may call it.
    /// </summary>
    protected NativeMethods.HookProc HookProcedure;
    /// <summary>
    /// Hook handle, 0 when none is installed; ClearHookProc resets it only if unhooking succeeds.
    /// </summary>
    protected int hHook;
    /// <summary>
    /// Static across all instances: incremented on Load and decremented on FormClosed.
    /// </summary>
    private static uint windowCount = 0;
    private static readonly Log log = new(typeof(LoginDialog));

    private readonly SecurityServicesClient _securityServices;
    private readonly IOfflineModeScreensManager _offlineModeScreenManager;
    private WebView2 _webView;
    /// <summary>
    /// Per-user store that supplies SuccessfulLogin and lastSuccessfulUid for the URL parameters
    /// and is updated after each login.
    /// </summary>
    private readonly UserData userData;

    private readonly LaunchReason launchReason;

    /// <summary>
    /// Online success, offline login and finished MFA verification count alike; the closing
    /// handlers, FormClosed and the auto-close timer use this to decide whether the dialog may go
    /// away.
    /// </summary>
    private bool IsLoginSuccessful =>
        DialogStatus is DialogStatus.AuthenticationSuccessful or DialogStatus.OfflineLogin or
            DialogStatus.AccountVerificationDone;

    /// <summary>
    /// For a launch with no previous JWT, user name or error message; it passes empty strings and a
    /// null error to the main constructor.
    /// </summary>
    public LoginDialog(
        LaunchReason launchReason,
        ConfigurationBundle configurationBundle,
        SecurityServicesClient securityServices,
        SecurityServicesUriFactory securityServicesUriFactory,
        IOfflineModeScreensManager offlineModeScreenManager)
        : this(launchReason, configurationBundle, string.Empty, string.Empty, securityServices,
            securityServicesUriFactory, offlineModeScreenManager, null)
    {
    }

    public LoginDialog(LaunchReason launchReason,
        ConfigurationBundle configurationBundle,
        string lastJwt,
        string lastUsername,
        SecurityServicesClient securityServices,
        SecurityServicesUriFactory securityServicesUriFactory,
        IOfflineModeScreensManager offlineModeScreenManager,
        string errorMessage = null)
    {
        Configure = configurationBundle ?? throw new ArgumentNullException("configurationBundle");

        if (launchReason == LaunchReason.MFAPrivilegeEscalation)
        {
            MFAOption = true;
        }

        // Kept non-null so the error log in ChangeStatus and the details box get an empty text
        // instead of null.
        ErrorMessage = errorMessage ?? string.Empty;
        userData = new UserData();
        this.launchReason = launchReason;
        UserName = lastUsername;
        Jwt = lastJwt;

        _securityServices = securityServices;
        _offlineModeScreenManager = offlineModeScreenManager;

        InitializeComponent();

        // Must run after InitializeComponent, because it replaces the logo image set there.
        PostInitialize();

        // Without a unique token, a fresh SingleSignOn removes this dialog's single sign-on key
        // before the SSO timer is started at the end of the constructor.
        if (!Configure.IsUniqueTokenSet)
        {
            var singleSignOn = new SingleSignOn(userData, Configure);
            singleSignOn.RemoveThisSingleSignOnKey();
        }

        // Both only attach event handlers, so they must be in place before the form is loaded and
        // closed.
        TrackOpenClose();
        InitializeClosingWithoutLogin();

        // Logout-type launches clear the old session in the background. For VO the WebView is
        // created first, because the logout workflow receives _webView and would otherwise get
        // null.
        if (this.launchReason is LaunchReason.Logout or LaunchReason.NoActivity or LaunchReason.ForceLogin)
        {
            if (Configure.IsVO)
            {
                AddWebViewControl();
            }

            ExecuteLogoutAsync();
        }

        // The launch reason's Description attribute becomes a static sign-in URL parameter;
        // SetQueryParameters then adds the user id and the first-launch flag.
        securityServicesUriFactory.ParameterizedUrlBuilder.SetStaticQueryParameter(
            "launchReason",
            GetLaunchReasonDescription(launchReason));
        SetQueryParameters(securityServicesUriFactory.ParameterizedUrlBuilder);

        // Example: NoActivity starts in SignedOutInactivity; any reason not listed, such as
        // NonExistent, starts in NotStarted, which together with the two error states is the only
        // status in which SSO polling does any work.
        var dialogStatus = launchReason switch
        {
            LaunchReason.NoActivity => DialogStatus.SignedOutInactivity,
            LaunchReason.Logout or LaunchReason.ForceLogin => DialogStatus.SignedOut,
            LaunchReason.Error => DialogStatus.AuthenticationError,
            LaunchReason.MFAPrivilegeEscalation => DialogStatus.AccountVerification,
            _ => DialogStatus.NotStarted
        };

        ChangeStatus(dialogStatus);

        // SSO polling runs only in the same no-unique-token mode in which refresh tokens are read
        // from and saved to the user file.
        if (!Configure.IsUniqueTokenSet)
        {
            AddSingleSignOnTimer();
        }
    }


    /// <summary>
    /// Shown fires once the window exists, so SetHookProc can read the dialog's own thread from its
    /// handle.
    /// </summary>
    private void LoginDialog_Shown(object sender, EventArgs e)
    {
        SetHookProc();
    }

    /// <summary>
    /// Installs a WH_CALLWNDPROCRET hook on the thread that owns the target window, so HookProc
    /// sees each message after a window on that thread has handled it. The target is
    /// Configure.ForceApplicationWindowHandle when non-zero, otherwise this dialog. Failures are
    /// only logged and the dialog works without the hook.
    /// </summary>
    protected void SetHookProc()
    {
        HookProcedure = HookProc;

        var configuredHandle = Configure.ForceApplicationWindowHandle;
        var handle = configuredHandle == IntPtr.Zero ? Handle : configuredHandle;

        if (handle == IntPtr.Zero)
        {
            log.LogWarning("Cannot obtain window handle in SetHookProc. Message hook won't be set");
            return;
        }

        uint processId;

        var threadId = NativeMethods.GetWindowThreadProcessId(handle, out processId);
        hHook = NativeMethods.SetWindowsHookEx(12 /* WH_CALLWNDPROCRET */, HookProcedure, IntPtr.Zero,
            (int)threadId);
        if (hHook == 0)
        {
            var error = Marshal.GetLastWin32Error();
            log.LogWarning($"SetWindowsHookEx Failed - error #{error}");
            return;
        }

        // Registered only after a successful install, so closing never tries to unhook while hHook
        // is 0.
        Closed += (o, e) => ClearHookProc();
    }

    /// <summary>
    /// Removes the hook; on failure it logs the Win32 error and leaves hHook unchanged.
    /// </summary>
    protected void ClearHookProc()
    {
        var ignored = NativeMethods.UnhookWindowsHookEx(hHook);
        if (!ignored)
        {
            var error = Marshal.GetLastWin32Error();
            log.LogWarning($"UnhookWindowsHookEx Failed - error  #{error}");
            return;
        }

        hHook = 0;
    }

    /// <summary>
    /// Windows calls this with lParam pointing to a CWPRETSTRUCT; a negative nCode means the
    /// message may only be passed on. While hidingAllowed is false, other windows on the thread
    /// cannot stay enabled or lose their no-activate bit unless they belong under this dialog.
    /// CallNextHookEx runs in finally, so the chain continues even when reading the structures
    /// throws, and its result is returned.
    /// </summary>
    public int HookProc(int nCode, IntPtr wParam, IntPtr lParam)
    {
        var returnCode = 0;

        try
        {
            var recv = (NativeMethods.CWPRETSTRUCT)Marshal.PtrToStructure(lParam, typeof(NativeMethods.CWPRETSTRUCT));
            var message = Message.Create(recv.hWnd, recv.message, recv.wParam, recv.lParam);

            if (nCode >= 0)
            {
                switch (message.Msg)
                {
                    // A non-zero WParam means the window has just been enabled; it is disabled
                    // again unless it is this dialog or its topmost ancestor is this dialog.
                    case 0x0A: /* WM_ENABLE */
                        if (!hidingAllowed && (int)message.WParam != 0)
                        {
                            if (message.HWnd != Handle && GetParentOrOwnerWindow(message.HWnd) != Handle)
                            {
                                NativeMethods.EnableWindow(message.HWnd, false);
                            }
                        }

                        break;

                    // When a style change on another window clears the no-activate bit, the bit is
                    // put back and written with SetWindowLong, unless the window's topmost
                    // ancestor is this dialog.
                    case 0x7D: /* WM_STYLECHANGE */
                        if (!hidingAllowed)
                        {
                            if ((int)message.WParam == -16 /* GWL_STYLE */ && message.HWnd != Handle)
                            {
                                var style =
                                    (NativeMethods.STYLESTRUCT)Marshal.PtrToStructure(message.LParam,
                                        typeof(NativeMethods.STYLESTRUCT));

                                if ((style.styleOld & NativeMethods.WS_EX_NOACTIVATE) != 0 &&
                                    (style.styleNew & NativeMethods.WS_EX_NOACTIVATE) == 0 &&
                                    GetParentOrOwnerWindow(message.HWnd) != Handle)
                                {
                                    style.styleNew |= NativeMethods.WS_EX_NOACTIVATE;
                                    NativeMethods.SetWindowLong(message.HWnd, -16 /* GWL_STYLE */,
                                        (uint)style.styleNew);
                                }
                            }
                        }

                        break;
                }
            }
        }
        catch
        {
            // Do nothing
        }
        finally
        {
            // Runs on every path, including the ignored exceptions in the catch block, so later
            // hooks still receive the message.
            returnCode =
                NativeMethods.CallNextHookEx(hHook, nCode, wParam, lParam);
        }

        return returnCode;
    }

    /// <summary>
    /// Follows GetParent upward until it returns zero and returns the last non-zero window; a
    /// window with no parent returns itself. Example: child C under B under A yields A.
    /// </summary>
    private IntPtr GetParentOrOwnerWindow(IntPtr hWnd)
    {
        var owner = (IntPtr hWnd) => NativeMethods.GetParent(hWnd);

        var parent = owner(hWnd);

        while (parent != IntPtr.Zero)
        {
            hWnd = parent;
            parent = owner(hWnd);
        }

        return hWnd;
    }

    /// <summary>
    /// The SSO part only runs if no close or SSO success cleared singleSignOnTimer first; each of
    /// those paths calls the responder shutdown before clearing the field.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        if (singleSignOnTimer != null)
        {
            SingleSignOn.AsyncProcessRespondingTesterShutdown();
            singleSignOnTimer.Dispose();
            singleSignOnTimer = null;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Returns false, which lets SSO run, only for NotStarted, AuthenticationError and MFAError;
    /// for any other status, such as PendingAuthentication, the check is skipped.
    /// </summary>
    private bool SkipSSODueToDialogStatus(DialogStatus dialogStatus)
    {
        if (dialogStatus == DialogStatus.NotStarted ||
            dialogStatus is DialogStatus.AuthenticationError or DialogStatus.MFAError)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Timer callbacks run off the UI thread, so the button is changed through Invoke.
    /// </summary>
    private void SwitchSignInButtonEnabledInvoke(bool isEnabled)
    {
        Invoke((MethodInvoker)(() =>
        {
            SignInButton.Enabled = isEnabled;
        }));
    }

    /// <summary>
    /// With AutoReset false, the timer fires once and finally restarts it after each pass, so the
    /// next check comes 250 ms after the previous one ends and checks never overlap. The restart
    /// stops once the form is disposed or singleSignOnTimer has been cleared. The sign-in button is
    /// enabled again after every pass, including skipped ones.
    /// </summary>
    private void DoSSO(object source, ElapsedEventArgs e)
    {
        try
        {
            if (SkipSSODueToDialogStatus(DialogStatus))
            {
                return;
            }

            SingleSignOnChecker();
        }
        finally
        {
            if (!IsDisposed)
            {
                SwitchSignInButtonEnabledInvoke(true);
                singleSignOnTimer?.Start();
            }
        }
    }

    /// <summary>
    /// Creates the polling timer only once, pairing AsyncProcessRespondingTesterInit with the
    /// shutdown calls in FormClosing, Dispose and SingleSignOnChecker.
    /// </summary>
    private void AddSingleSignOnTimer()
    {
        if (singleSignOnTimer == null)
        {
            SingleSignOn.AsyncProcessRespondingTesterInit();
            singleSignOnTimer = new Timer(250);

            singleSignOnTimer.Elapsed += DoSSO;
            singleSignOnTimer.AutoReset = false;
            singleSignOnTimer.Start();

            // On close, polling stops and the field is cleared, so DoSSO's finally has no timer to
            // restart and Dispose skips a second shutdown.
            FormClosing += (o, e) =>
            {
                if (singleSignOnTimer != null)
                {
                    SingleSignOn.AsyncProcessRespondingTesterShutdown();
                    singleSignOnTimer.Enabled = false;
                    singleSignOnTimer = null;
                }
            };
        }
    }

    /// <summary>
    /// Signs in without user input when SingleSignOn reports an existing authentication. It returns
    /// early if no refresh token is stored, and checks the status again because a manual sign-in
    /// may have started in the meantime. It refreshes all tokens, stores the new refresh token,
    /// passes the new JWT to InheritLogin, stops polling and reports success.
    /// </summary>
    private void SingleSignOnChecker()
    {
        if (string.IsNullOrWhiteSpace(ReadRefreshToken()))
        {
            return;
        }

        var singleSignOn = new SingleSignOn(userData, Configure);
        string userName;
        string gssAuthenticationOn;
        string machineIdentity;

        log.LogInfo("SingleSignOnChecker: Checking if already authenticated");
        if (singleSignOn.IsAlreadyAuthenticated(out userName, out gssAuthenticationOn, out machineIdentity))
        {
            if (SkipSSODueToDialogStatus(DialogStatus))
            {
                return;
            }

            log.LogInfo("SingleSignOnChecker: Already authenticated, refreshing tokens");
            // Disabled while the tokens refresh; DoSSO's finally enables it again.
            SwitchSignInButtonEnabledInvoke(false);

            try
            {
                // The read and the rewrite of the refresh token happen under one file lock, which
                // finally releases even on error.
                UserData.LockUserDataFile();

                // Read again after the lock is taken, rather than reusing the earlier unlocked
                // read.
                var refreshToken = ReadRefreshToken();

                log.LogInfo($"{DateTime.Now} SSO: update all tokens.");
                UpdateAllTokens(refreshToken);
                SaveRefreshToken(Configure.Auth0Tokens?.RefreshToken ?? string.Empty);
            }
            catch (Exception e)
            {
                // A failed refresh erases the stored refresh token, so later polls stop at the
                // empty-token check until a new sign-in saves one.
                log.LogError($"{DateTime.Now} {nameof(SingleSignOnChecker)}: {e.Message}");
                Manager.SaveRefreshTokenToUserFile(string.Empty);
                return;
            }
            finally
            {
                UserData.UnlockUserDataFile();
            }

            log.LogInfo("SingleSignOnChecker: Tokens refreshed, about to inheritLogin");
            // The identity from IsAlreadyAuthenticated is replaced by the JWT that UpdateAllTokens
            // has just stored.
            machineIdentity = Jwt;
            singleSignOn.InheritLogin(userName, gssAuthenticationOn, machineIdentity);
            log.LogInfo("SingleSignOnChecker: LoginInherited");

            // Clearing the field before reporting success means DoSSO's finally will not restart
            // polling.
            if (singleSignOnTimer != null)
            {
                SingleSignOn.AsyncProcessRespondingTesterShutdown();
                singleSignOnTimer.Enabled = false;
                singleSignOnTimer = null;
            }

            // ChangeStatus touches controls, so it runs on the UI thread. LoginSucceeded then runs
            // on the timer thread with a null refresh token and saveLogin false, so no login data
            // is saved here.
            Invoke((MethodInvoker)(() => ChangeStatus(DialogStatus.AuthenticationSuccessful)));

            LoginSucceeded(machineIdentity, Configure.UDSLongToken, Configure.Auth0Tokens.IdToken, null);

            log.LogInfo("SingleSignOnChecker: SSO completed");
        }
    }

    /// <summary>
    /// Runs in order: check the services config, trade the refresh token for new Auth0 tokens, then
    /// trade the Auth0 access token and firm id for Security Services tokens. SetTokens stores the
    /// results only after all three calls return, so a throw leaves Configure and Jwt unchanged.
    /// </summary>
    private void UpdateAllTokens(string refreshToken)
    {
        Constraint.ThrowIfNullOrEmpty(refreshToken, nameof(refreshToken));

        var firmId = Configure.firmId;

        EnsureSecurityServicesConfig();
        var auth0Tokens = RefreshAuth0AccessTokens(refreshToken);
        var securityServicesTokens = GetSecurityServicesTokens(firmId, auth0Tokens);
        SetTokens(auth0Tokens, securityServicesTokens);
    }

    private void EnsureSecurityServicesConfig()
    {
        log.LogInfo($"{DateTime.Now}: Checking SecurityServices config.");
        _securityServices.EnsureSecurityServicesConfig();
    }

    private Auth0Tokens RefreshAuth0AccessTokens(string refreshToken)
    {
        Constraint.ThrowIfNullOrEmpty(refreshToken, nameof(refreshToken));

        log.LogInfo($"{DateTime.Now}: Refreshing Auth0 tokens.");

        return _securityServices.RefreshAuth0AccessTokens(refreshToken);
    }

    private SecurityServicesTokens GetSecurityServicesTokens(string firmId, Auth0Tokens auth0Tokens)
    {
        // Throws before any request when the Auth0 result is null or has no access token.
        Constraint.ThrowIfNull(auth0Tokens, nameof(auth0Tokens));
        Constraint.ThrowIfNullOrEmpty(auth0Tokens.AccessToken, nameof(Auth0Tokens.AccessToken));

        log.LogInfo($"{DateTime.Now}: Requesting Security Services tokens.");

        return _securityServices.GetSecurityServicesTokens(auth0Tokens.AccessToken, firmId);
    }

    /// <summary>
    /// The Auth0 tokens and the long token go into the shared Configure, and the short JWT goes
    /// into the public Jwt property.
    /// </summary>
    private void SetTokens(Auth0Tokens auth0Tokens, SecurityServicesTokens ssTokens)
    {
        Constraint.ThrowIfNull(auth0Tokens, nameof(auth0Tokens));
        Constraint.ThrowIfNull(ssTokens, nameof(ssTokens));

        Configure.Auth0Tokens = auth0Tokens;
        Configure.UDSLongToken = ssTokens.UDSLongToken;
        Jwt = ssTokens.JwtToken;
    }

    /// <summary>
    /// Lays the dialog out for a new status through LoginDialogTransformer. Repeating the current
    /// status, or any change after AuthenticationSuccessful, is ignored. The offline link is
    /// offered only when not in VO mode and offline mode is allowed.
    /// </summary>
    private void ChangeStatus(DialogStatus newStatus)
    {
        if (newStatus == DialogStatus.AuthenticationError)
        {
            log.LogError($"Dialog status changed to {nameof(DialogStatus.AuthenticationError)}. Reason: {ErrorMessage}");
        }

        // The error above is logged even when this check then ignores the change; the logged
        // reason is whatever ErrorMessage holds at the time of the call.
        if (newStatus == DialogStatus ||
            DialogStatus == DialogStatus.AuthenticationSuccessful)
        {
            return;
        }

        LoginDialogTransformer.UpdateDialog(
            this,
            newStatus,
            !Configure.IsVO && Configure.OfflineModeAllowed,
            Configure.StatusLinkVisible);
        DialogStatus = newStatus;

        // Forces an immediate repaint so the new layout shows while the rest of the handler is
        // still running.
        Update();
    }

    /// <summary>
    /// After MFA verification the button only closes the dialog. A non-VO NonExistent launch first
    /// checks that the browser handler registry keys and executable exist and shows the error
    /// status if not. In VO mode the embedded WebView is created on demand. ExecuteLoginAsync then
    /// runs the workflow off the UI thread.
    /// </summary>
    private void OnSignInClick(object sender, EventArgs e)
    {
        if (DialogStatus == DialogStatus.AccountVerificationDone)
        {
            Close();
            return;
        }

        if (launchReason == LaunchReason.NonExistent && !Configure.IsVO)
        {
            try
            {
                var registryChecker = new BrowserHandlerRegistryChecker(Configure);
                var isRegistryKeysAndBHFilePresent =
                    registryChecker.IsRegistryKeysAndBrowserHandlerFilePresent();

                if (!isRegistryKeysAndBHFilePresent)
                {
                    // Caught just below, so a missing handler and a check that throws both end in
                    // AuthenticationError with the exception's message.
                    throw new FileNotFoundException("\"CyvaVio.Authenticator.Desktop.BrowserHandler.exe\" file is not found.");
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                log.LogError("Error while checking browser handler registry keys. Error: " + ex.Message);
                ChangeStatus(DialogStatus.AuthenticationError);
                return;
            }
        }

        // The WebView is added after the status change, so the pending VO layout is applied before
        // the hidden control exists.
        if (Configure.IsVO)
        {
            ChangeStatus(DialogStatus.PendingAuthenticationVO);

            AddWebViewControl();
        }
        else
        {
            ChangeStatus(DialogStatus.PendingAuthentication);
        }

        ExecuteLoginAsync();
    }

    private void AddWebViewControl()
    {
        if (_webView != null)
        {
            return;
        }

        _webView = new WebView2
        {
            Dock = DockStyle.Fill,
            Location = new Point(0, 0),
            Visible = false,
        };

        Controls.Add(_webView);
        _webView.BringToFront();

        // The dialog's focusing mode is turned on only while the WebView is hidden.
        _webView.VisibleChanged += (s, e) =>
        {
            LoginDialogTransformer.SetFocusingMode(this, !_webView.Visible);
        };
    }

    #region Event Handlers

    /// <summary>
    /// Uses the configured help address and falls back to the built-in one when the setting is null
    /// or empty.
    /// </summary>
    private void OnClickedHelp(object sender, LinkLabelLinkClickedEventArgs e)
    {
        HelpLink.LinkVisited = true;
        Process.Start(string.IsNullOrEmpty(Configure.HelpLinkUrl)
            ? "https://help.example/ua/login_security/cs_us_en/2fa-overview.htm"
            : Configure.HelpLinkUrl);
    }

    /// <summary>
    /// Same fallback rule as the help link, using the system status setting.
    /// </summary>
    private void OnClickedStatus(object sender, LinkLabelLinkClickedEventArgs e)
    {
        StatusLink.LinkVisited = true;
        Process.Start(string.IsNullOrEmpty(Configure.SystemStatusLinkUrl)
            ? "https://status.example/"
            : Configure.SystemStatusLinkUrl);
    }

    #endregion Event Handlers

    /// <summary>
    /// Uses the bundled logo when no path is configured or the file cannot be loaded.
    /// </summary>
    private Image GetApplicationFamilyImage()
    {
        if (string.IsNullOrEmpty(Configure.ApplicationFamilyLogoPath))
        {
            return Resources.TR_Logo;
        }

        var logo = LoadImageFromFile(Configure.ApplicationFamilyLogoPath);

        return logo ?? Resources.TR_Logo;
    }

    /// <summary>
    /// Returns null instead of throwing, so a bad logo path only logs an error.
    /// </summary>
    private Image LoadImageFromFile(string filePath)
    {
        try
        {
            return Image.FromFile(filePath);
        }
        catch (Exception exception)
        {
            log.LogError(exception.Message);
            return null;
        }
    }

    /// <summary>
    /// Runs the login workflow on a new task so the UI stays responsive, waiting up to 300000 ms (5
    /// minutes). A completed workflow supplies the long token, Auth0 tokens and JWT to Configure
    /// and LoginSucceeded with saveLogin true; otherwise the workflow's error is kept. The final
    /// status is applied on the UI thread, the WebView is hidden and the dialog is activated again.
    /// </summary>
    private void ExecuteLoginAsync()
    {
        // Cleared first so text from an earlier failure does not carry into this attempt.
        ErrorMessage = string.Empty;

        var loginTask = new Task(() =>
        {
            using (var auth0Workflow = new Auth0LoginWorkflow(Configure.firmId, MFAOption, _securityServices,
                       _webView))
            {
                var task = auth0Workflow.ExecuteAsync();

                DialogStatus newStatus = DialogStatus.Invalid;

                //Use a timeout so the application can close a login attempt if user closes the app
                //without the workflow being able to directly act on the flag (because it is actually
                //running in a browser control after an ms-auth redirect)
                task.Wait(300000);

                // Success is read from the workflow's IsCompleted flag rather than from the task.
                if (auth0Workflow.IsCompleted)
                {
                    Configure.UDSLongToken = auth0Workflow.UDSLongToken;
                    Configure.Auth0Tokens = auth0Workflow.Auth0Tokens;

                    LoginSucceeded(auth0Workflow.JwtToken, auth0Workflow.UDSLongToken,
                        auth0Workflow.Auth0Tokens.IdToken, auth0Workflow.Auth0Tokens.RefreshToken, true);
                    // AccountVerificationDone makes the sign-in button close the dialog in
                    // OnSignInClick.
                    newStatus = MFAOption ? DialogStatus.AccountVerificationDone : DialogStatus.AuthenticationSuccessful;
                }
                else
                {
                    ErrorMessage = auth0Workflow.ErrorMessage;
                    newStatus = DialogStatus.AuthenticationError;
                }

                // Example: after a five-minute timeout the workflow is not complete, so the status
                // is AuthenticationError and ErrorMessage is replaced with the timeout text before
                // the workflow is cancelled.
                if (!task.IsCompleted)
                {
                    ErrorMessage = Localization.ErrorText_LoginTimeout;
                    auth0Workflow.CancelTokenSrc.Cancel();
                }

                // Invoke blocks this task until the UI thread has applied the status, so the
                // workflow is disposed only afterwards.
                Invoke((MethodInvoker)(() =>
                    {
                        ChangeStatus(newStatus);

                        if (_webView != null)
                        {
                            _webView.Visible = false;
                        }

                        Activate();
                    }
                ));
            }
        });

        loginTask.Start();
    }

    /// <summary>
    /// Signs out in the background with a 15000 ms limit. Whether or not the workflow succeeds, the
    /// JWT, long token, Auth0 tokens and session are cleared and the empty JWT is saved, so local
    /// state ends signed out even when the remote logout fails or times out. Exceptions are logged
    /// and swallowed so the dialog stays usable.
    /// </summary>
    private void ExecuteLogoutAsync()
    {
        ErrorMessage = string.Empty;

        var loginTask = new Task(() =>
        {
            try
            {
                // The in-memory refresh token is used with a unique token, and the stored one
                // otherwise.
                string refreshToken = Configure.IsUniqueTokenSet
                    ? Configure.Auth0Tokens?.RefreshToken
                    : ReadRefreshToken();

                using (var auth0Workflow = new Auth0LogoutWorkflow(Configure.UDSLongToken, refreshToken,
                           _securityServices, _webView))
                {
                    var task = auth0Workflow.ExecuteAsync();

                    bool isTaskCompletedWithoutTimeOut = task.Wait(15000);

                    if (!auth0Workflow.IsCompleted)
                    {
                        // Example: a workflow that ended within 15 s but failed reports its own
                        // error; one still running after 15 s reports the logout timeout text.
                        ErrorMessage = isTaskCompletedWithoutTimeOut
                            ? auth0Workflow.ErrorMessage
                            : Localization.ErrorText_LogoutTimeout;
                        log.LogError($"ExecuteLogoutAsync exec error: {ErrorMessage}");
                    }

                    Jwt = string.Empty;
                    Configure.UDSLongToken = string.Empty;
                    Configure.Auth0Tokens = null;
                    Configure.Session = null;
                    Manager.SaveJwt(Jwt, Configure);

                    // The stored refresh token is erased under the file lock, and only in the mode
                    // that stores it.
                    if (!Configure.IsUniqueTokenSet)
                    {
                        UserData.LockUserDataFile();

                        try
                        {
                            SaveRefreshToken(string.Empty);
                        }
                        catch
                        {
                            log.LogError("Failed to remove Refresh token from user data file");
                        }
                        finally
                        {
                            UserData.UnlockUserDataFile();
                        }
                    }

                    if (!task.IsCompleted)
                    {
                        auth0Workflow.CancelTokenSrc.Cancel();
                    }
                }

                // Brings the dialog back to the front on the UI thread once logout is done.
                Invoke((MethodInvoker)(() => { Activate(); }));
            }
            catch (Exception exception)
            {
                log.LogError("Exception " + exception.Message);
            }
        });

        loginTask.Start();
    }

    /// <summary>
    /// Sets the rules for closing before a sign-in. MFA escalation launches may close and hide
    /// freely. When the application cannot be terminated, the close box is removed and every close
    /// before success is cancelled. Otherwise an early close asks the user, and Yes lets the form
    /// close and calls TerminateApplication. After a successful sign-in, a close sets hidingAllowed
    /// so WndProc stops blocking the hide.
    /// </summary>
    private void InitializeClosingWithoutLogin()
    {
        if (launchReason == LaunchReason.MFAPrivilegeEscalation)
        {
            hidingAllowed = true;
        }
        else if (Configure.Callback?.CanTerminateApplication() != true)
        {
            ControlBox = false;

            Closing += (o, a) =>
            {
                if (!IsLoginSuccessful)
                {
                    a.Cancel = true;
                }
                else
                {
                    hidingAllowed = true;
                }
            };
        }
        else
        {
            Closing += (o, a) =>
            {
                if (!IsLoginSuccessful)
                {
                    a.Cancel = true;

                    // shutdown
                    if (!IsLoginSuccessful && UserAllowTerminateApplication())
                    {
                        a.Cancel = false;
                        hidingAllowed = true;
                        Configure.Callback.TerminateApplication();
                    }
                }
                else
                {
                    hidingAllowed = true;
                }
            };
        }
    }

    /// <summary>
    /// Asks Yes/No with No as the default button, so pressing Enter keeps the application running.
    /// Returns true only for Yes.
    /// </summary>
    private bool UserAllowTerminateApplication()
    {
        var messagePostfix = Configure.applicationName;

        if (string.IsNullOrWhiteSpace(messagePostfix))
        {
            messagePostfix = Localization.LoginDialog_Quit;
        }

        var applicationDescription = Configure.applicationName;

        if (string.IsNullOrWhiteSpace(applicationDescription))
        {
            applicationDescription = Localization.LoginDialog_ThisApp;
        }

        // The caption and the application name in the text both come from applicationName, and
        // each has its own localized fallback when blank.
        var message = Localization.LoginDialog_CloseApp + " " + applicationDescription + "?";

        return MessageBox.Show(
                   this,
                   message,
                   messagePostfix,
                   MessageBoxButtons.YesNo,
                   MessageBoxIcon.Warning,
                   MessageBoxDefaultButton.Button2) ==
               DialogResult.Yes;
    }


    /// <summary>
    /// On Load it records in Configure whether this is a logout-type launch, notifies the callback,
    /// counts the window and activates it. On FormClosed it reverses the count, disposes the
    /// WebView, sets DialogResult OK only after a successful sign-in, and notifies the callback.
    /// </summary>
    private void TrackOpenClose()
    {
        Load += (o, a) =>
        {
            Configure.IsLogoutLaunchReason = launchReason == LaunchReason.Logout ||
                                             launchReason == LaunchReason.NoActivity ||
                                             launchReason == LaunchReason.ForceLogin;
            Configure.Callback?.LoginDialogOpening();
            ++windowCount;
            Activate();
        };

        FormClosed += (o, a) =>
        {
            --windowCount;

            _webView?.Dispose();

            if (IsLoginSuccessful)
            {
                DialogResult = DialogResult.OK;
            }

            Configure.Callback?.LoginDialogClosed();
        };
    }

    /// <summary>
    /// Shared end of the login, SSO and offline success paths. It proceeds when a JWT is present,
    /// or for offline login with an empty one. A well-formed ID token supplies the username and
    /// login data, with the JWT put into the data; with saveLogin and no unique token, the login
    /// and refresh token are saved under the file lock. It then records the user, notifies the
    /// callback and starts auto-close.
    /// </summary>
    private void LoginSucceeded(
        string jwtToken,
        string UDSLongToken,
        string idToken,
        string refreshToken,
        bool saveLogin = false)
    {
        if (!string.IsNullOrEmpty(jwtToken) || DialogStatus == DialogStatus.OfflineLogin)
        {
            Jwt = jwtToken;
            Manager.SaveJwt(Jwt, Configure);

            var username = string.Empty;
            dynamic loginData = null;
            JWTExtractor jwtResult;

            if (!string.IsNullOrEmpty(idToken))
            {
                jwtResult = new JWTExtractor(idToken);

                if (jwtResult.IsWellFormed)
                {
                    loginData = jwtResult.SynthesizeLoginData();

                    // Falls back to the email in the synthesized data when the extractor finds no
                    // user name.
                    username = jwtResult.UserName ?? loginData.data.decodedToken.email;

                    loginData.data.token = jwtToken;

                    if (saveLogin && !Configure.IsUniqueTokenSet)
                    {
                        SaveLogin(username, loginData);

                        try
                        {
                            UserData.LockUserDataFile();
                            SaveRefreshToken(refreshToken ?? string.Empty);
                        }
                        catch
                        {
                            log.LogError("Failed to save Refresh token to user data file");
                        }
                        finally
                        {
                            UserData.UnlockUserDataFile();
                        }
                    }
                }
                else
                {
                    log.LogError("Failed to parse IDToken");
                }
            }

            // Stays empty without a well-formed ID token, as in offline login, and the empty value
            // is then stored as lastSuccessfulUid.
            UserName = username;

            userData.Set("SuccessfulLogin", true.ToString());
            userData.Set("lastSuccessfulUid", username);

            Configure.Callback?.LoginSucceeded(username, loginData);
            Configure.Callback?.LoginSucceededWithJWT(username, loginData, jwtToken ?? string.Empty);

            // Initialize auto-close for login dialog. Should apply only in case login was successful
            InitAutoCloseTimer();
        }

        // Sent to IEventsV2 callbacks even when the JWT branch above was skipped.
        if (Configure.Callback is IEventsV2 eventsV2)
        {
            eventsV2.UDSLongTokenUpdated(UDSLongToken ?? string.Empty);
        }
    }

    /// <summary>
    /// Skipped with a unique token or for AlternateIdentity launches, so those sessions never
    /// overwrite the saved login.
    /// </summary>
    private void SaveLogin(string username, dynamic loginData)
    {
        if (Configure.IsUniqueTokenSet ||
            launchReason == LaunchReason.AlternateIdentity)
        {
            return;
        }

        Manager.SaveLogin(typeof(Manager), username, loginData, Configure);
    }

    /// <summary>
    /// Same guard as SaveLogin; callers hold the user-data file lock around it.
    /// </summary>
    private void SaveRefreshToken(string refreshToken)
    {
        if (Configure.IsUniqueTokenSet ||
            launchReason == LaunchReason.AlternateIdentity)
        {
            return;
        }

        // VO mode also writes the VO file; the user file is written in both modes.
        if (Configure.IsVO)
        {
            Manager.SaveRefreshTokenToVOFile(refreshToken);
        }

        Manager.SaveRefreshTokenToUserFile(refreshToken);
    }

    private string ReadRefreshToken()
    {
        return Manager.ReadRefreshToken();
    }

    /// <summary>
    /// Static, so it reflects every open LoginDialog and not just one instance.
    /// </summary>
    public static bool IsRunning => windowCount != 0;

    public string UserName { get; private set; }

    public string Jwt { get; private set; }

    public string ErrorMessage { get; private set; }

    /// <summary>
    /// Closes the dialog 500 ms after a successful sign-in unless it is hidden by then. The timer
    /// fires off the UI thread, so Close goes through Invoke, and the closing handlers allow it
    /// because IsLoginSuccessful is true.
    /// </summary>
    private void InitAutoCloseTimer()
    {
        var autoCloseTimer = new Timer(500.0) { AutoReset = false };

        autoCloseTimer.Elapsed += (_, e) =>
        {
            if (!IsLoginSuccessful || !Visible)
            {
                return;
            }

            Invoke((MethodInvoker)(Close));
        };

        autoCloseTimer.Enabled = true;
    }

    /// <summary>
    /// While hidingAllowed is false, SWP_HIDEWINDOW is cleared from a pending WINDOWPOS, so any
    /// move or resize still happens but the window stays visible. Other messages pass through
    /// unchanged, and base.WndProc runs for every message.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
        switch (m.Msg)
        {
            case 0x46: /* WM_WINDOWPOSCHANGING */
                try
                {
                    unsafe
                    {
                        var windowPos = (NativeMethods.WINDOWPOS*)m.LParam;

                        if ((windowPos->flags & 0x0080 /* SWP_HIDEWINDOW */) == 0x0080)
                        {
                            if (!hidingAllowed)
                            {
                                // Prevent this window from being hidden
                                windowPos->flags &= ~0x0080u;
                            }
                        }
                    }
                }
                catch
                {
                }

                break;
        }

        base.WndProc(ref m);
    }

    /// <summary>
    /// Retry link: starts a new login attempt with the current WebView, without the registry check
    /// or status change that OnSignInClick does.
    /// </summary>
    private void MessageLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        ExecuteLoginAsync();
    }

    /// <summary>
    /// Shows the last stored error, which may be empty after a successful step.
    /// </summary>
    private void linkDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        MessageBox.Show(ErrorMessage, "Error!");
    }

    /// <summary>
    /// The offline screen opens at the dialog's position. The status is set to OfflineLogin before
    /// LoginSucceeded, because that status is what lets an empty JWT through.
    /// </summary>
    private void linkOfflineMode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        _offlineModeScreenManager.ScreenPosition = Location;

        if (_offlineModeScreenManager.RunOfflineModeScreen())
        {
            ChangeStatus(DialogStatus.OfflineLogin);
            LoginSucceeded(string.Empty, string.Empty, string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Adds sign-in URL parameters, except for AlternateIdentity launches. uid comes from the user
    /// name passed in, or otherwise from the last successful user in userData; none is added if
    /// both are empty.
    /// </summary>
    private void SetQueryParameters(ParameterizedUrlBuilder parameterizedUrlBuilder)
    {
        if (launchReason == LaunchReason.AlternateIdentity)
        {
            return;
        }

        // Volatile flag, set only while no successful login has been recorded for this user.
        if (userData.Get("SuccessfulLogin").Length == 0)
        {
            parameterizedUrlBuilder.SetVolatileQueryParameter($"initialMachineLaunch", true.ToString().ToLower());
        }

        if (!string.IsNullOrEmpty(UserName))
        {
            parameterizedUrlBuilder.SetStaticQueryParameter("uid", UserName);
            return;
        }

        var username = userData.Get("lastSuccessfulUid");

        if (!string.IsNullOrEmpty(username))
        {
            parameterizedUrlBuilder.SetStaticQueryParameter("uid", username);
        }
    }

    /// <summary>
    /// Reads the Description attribute on the enum member and throws InvalidOperationException if
    /// it has none, so each LaunchReason passed here needs one. Example: a member marked
    /// [Description("x")] yields "x".
    /// </summary>
    private string GetLaunchReasonDescription(LaunchReason launchReason)
    {
        if (launchReason
                .GetType()
                .GetField(launchReason.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false) is not
            DescriptionAttribute[]
            attributes || attributes.Length == 0)
        {
            throw new InvalidOperationException("Unexpected result when accessing attributes");
        }

        return attributes[0].Description;
    }

    #region InitializeComponent

    public LinkLabel StatusLink;

    public LinkLabel StatusLabel;

    public LinkLabel HelpLink;

    public PictureBox LogoBox;

    public RoundedButton SignInButton;

    public PictureBox StatusPictureBox;

    public LinkLabel MessageLinkLabel;

    public LinkLabel linkDetails;

    public LinkLabel linkOfflineMode;

    public Label VersionLabel;

    /// <summary>
    /// Null whenever SSO polling is off; several paths clear it, so every use checks for null
    /// first.
    /// </summary>
    private Timer singleSignOnTimer;

    private IContainer components;

    /// <summary>
    /// Builds a fixed 450×600 window with controls at absolute positions, and wires the link,
    /// sign-in button and Shown handlers. Which controls are visible for each status is set later
    /// through ChangeStatus.
    /// </summary>
    private void InitializeComponent()
    {
        StatusLink = new LinkLabel();
        StatusLabel = new LinkLabel();
        HelpLink = new LinkLabel();
        LogoBox = new PictureBox();
        StatusPictureBox = new PictureBox();
        MessageLinkLabel = new LinkLabel();
        linkDetails = new LinkLabel();
        linkOfflineMode = new LinkLabel();
        SignInButton = new RoundedButton();
        VersionLabel = new Label();
        ((ISupportInitialize)LogoBox).BeginInit();
        ((ISupportInitialize)StatusPictureBox).BeginInit();
        SuspendLayout();
        // 
        // StatusLink
        // 
        StatusLink.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
        StatusLink.ImeMode = ImeMode.NoControl;
        StatusLink.LinkArea = new LinkArea(0, 100);
        StatusLink.LinkColor = Color.FromArgb(0, 93, 162);
        StatusLink.Location = new Point(65, 325);
        StatusLink.Name = "StatusLink";
        StatusLink.Size = new Size(200, 24);
        StatusLink.TabIndex = 5;
        StatusLink.TabStop = true;
        StatusLink.Text = "View system status";
        StatusLink.TextAlign = ContentAlignment.MiddleLeft;
        StatusLink.UseCompatibleTextRendering = true;
        StatusLink.LinkClicked += OnClickedStatus;
        // 
        // StatusLabel
        // 
        StatusLabel.AutoSize = true;
        StatusLabel.Font = new Font("Arial", 18F, FontStyle.Bold, GraphicsUnit.Point, 0);
        StatusLabel.ForeColor = Color.FromArgb(64, 64, 64);
        StatusLabel.ImeMode = ImeMode.NoControl;
        StatusLabel.LinkArea = new LinkArea(100, 100);
        StatusLabel.LinkColor = Color.FromArgb(0, 93, 162);
        StatusLabel.Location = new Point(65, 116);
        StatusLabel.MaximumSize = new Size(300, 0);
        StatusLabel.Name = "StatusLabel";
        StatusLabel.Size = new Size(198, 34);
        StatusLabel.TabIndex = 0;
        StatusLabel.Text = "Let's get started";
        StatusLabel.TextAlign = ContentAlignment.MiddleLeft;
        StatusLabel.UseCompatibleTextRendering = true;
        // 
        // HelpLink
        // 
        HelpLink.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
        HelpLink.ImeMode = ImeMode.NoControl;
        HelpLink.LinkArea = new LinkArea(0, 100);
        HelpLink.LinkColor = Color.FromArgb(0, 93, 162);
        HelpLink.Location = new Point(65, 351);
        HelpLink.Name = "HelpLink";
        HelpLink.Size = new Size(200, 24);
        HelpLink.TabIndex = 6;
        HelpLink.TabStop = true;
        HelpLink.Text = "Get help";
        HelpLink.TextAlign = ContentAlignment.MiddleLeft;
        HelpLink.UseCompatibleTextRendering = true;
        HelpLink.LinkClicked += OnClickedHelp;
        // 
        // LogoBox
        // 
        LogoBox.AccessibleDescription = "CyvaVio CS Professional Suite";
        LogoBox.AccessibleName = "Logo";
        LogoBox.AccessibleRole = AccessibleRole.Graphic;
        LogoBox.Image = Resources.TR_Logo;
        LogoBox.Location = new Point(65, 48);
        LogoBox.MaximumSize = new Size(300, 100);
        LogoBox.Name = "LogoBox";
        LogoBox.Size = new Size(271, 40);
        LogoBox.SizeMode = PictureBoxSizeMode.AutoSize;
        LogoBox.TabIndex = 13;
        LogoBox.TabStop = false;
        // 
        // StatusPictureBox
        //
        StatusPictureBox.Location = new Point(60, 95);
        StatusPictureBox.Name = "StatusPictureBox";
        StatusPictureBox.Size = new Size(62, 18);
        StatusPictureBox.TabIndex = 14;
        StatusPictureBox.TabStop = false;
        StatusPictureBox.Visible = false;
        //
        //MessageLinkLabel
        //
        MessageLinkLabel.AutoSize = true;
        MessageLinkLabel.Font = new Font("Arial", 12.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
        MessageLinkLabel.ForeColor = Color.FromArgb(64, 64, 64);
        MessageLinkLabel.LinkArea = new LinkArea(100, 10);
        MessageLinkLabel.LinkColor = Color.FromArgb(0, 93, 162);
        MessageLinkLabel.Location = new Point(60, 157);
        MessageLinkLabel.Name = "MessageLinkLabel";
        MessageLinkLabel.Size = new Size(258, 45);
        MessageLinkLabel.TabIndex = 1;
        MessageLinkLabel.Text = "Continue in your default web\nbrowser. Not opening? Try again";
        MessageLinkLabel.UseCompatibleTextRendering = true;
        MessageLinkLabel.Visible = false;
        MessageLinkLabel.LinkClicked += MessageLinkLabel_LinkClicked;
        // 
        // linkDetails
        // 
        linkDetails.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
        linkDetails.ImeMode = ImeMode.NoControl;
        linkDetails.LinkColor = Color.FromArgb(0, 93, 162);
        linkDetails.Location = new Point(65, 273);
        linkDetails.Name = "linkDetails";
        linkDetails.Size = new Size(200, 24);
        linkDetails.TabIndex = 3;
        linkDetails.TabStop = true;
        linkDetails.Text = "View details";
        linkDetails.TextAlign = ContentAlignment.MiddleLeft;
        linkDetails.LinkClicked += linkDetails_LinkClicked;
        // 
        // linkOfflineMode
        // 
        linkOfflineMode.Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
        linkOfflineMode.ImeMode = ImeMode.NoControl;
        linkOfflineMode.LinkColor = Color.FromArgb(0, 93, 162);
        linkOfflineMode.Location = new Point(65, 299);
        linkOfflineMode.Name = "linkOfflineMode";
        linkOfflineMode.Size = new Size(200, 24);
        linkOfflineMode.TabIndex = 4;
        linkOfflineMode.TabStop = true;
        linkOfflineMode.Text = "Work offline";
        linkOfflineMode.TextAlign = ContentAlignment.MiddleLeft;
        linkOfflineMode.LinkClicked += linkOfflineMode_LinkClicked;
        // 
        // SignInButton
        // 
        SignInButton.AutoSize = true;
        SignInButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        SignInButton.BackColor = Color.FromArgb(0, 93, 162);
        SignInButton.BackgroundColor = Color.FromArgb(0, 93, 162);
        SignInButton.BorderColor = Color.FromArgb(64, 64, 64);
        SignInButton.BorderRadius = 8;
        SignInButton.BorderSize = 2;
        SignInButton.Cursor = Cursors.Hand;
        SignInButton.FlatAppearance.BorderSize = 0;
        SignInButton.FlatStyle = FlatStyle.Flat;
        SignInButton.Font = new Font("Arial", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
        SignInButton.ForeColor = Color.White;
        SignInButton.Location = new Point(65, 198);
        SignInButton.Name = "SignInButton";
        SignInButton.Padding = new Padding(16, 12, 16, 12);
        SignInButton.Size = new Size(121, 58);
        SignInButton.TabIndex = 2;
        SignInButton.Text = "Sign in";
        SignInButton.TextColor = Color.White;
        SignInButton.UseVisualStyleBackColor = false;
        SignInButton.Click += OnSignInClick;
        // 
        // VersionLabel
        // 
        VersionLabel.AutoSize = true;
        VersionLabel.ForeColor = SystemColors.ControlDark;
        VersionLabel.Location = new Point(0, 0);
        VersionLabel.Name = "VersionLabel";
        VersionLabel.Size = new Size(0, 13);
        VersionLabel.TabIndex = 15;
        // 
        // LoginDialog
        // 
        AcceptButton = SignInButton;
        AccessibleDescription = "CyvaVio CS Professional Suite Let's get started";
        AccessibleRole = AccessibleRole.TitleBar;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.White;
        ClientSize = new Size(434, 561);
        Controls.Add(VersionLabel);
        Controls.Add(linkDetails);
        Controls.Add(linkOfflineMode);
        Controls.Add(MessageLinkLabel);
        Controls.Add(StatusPictureBox);
        Controls.Add(SignInButton);
        Controls.Add(LogoBox);
        Controls.Add(StatusLink);
        Controls.Add(HelpLink);
        Controls.Add(StatusLabel);
        FormBorderStyle = FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        MaximumSize = new Size(450, 600);
        MinimizeBox = false;
        MinimumSize = new Size(450, 600);
        Name = "LoginDialog";
        ShowIcon = false;
        StartPosition = FormStartPosition.CenterParent;
        Tag = "";
        Text = "Sign In";
        Shown += LoginDialog_Shown;
        ((ISupportInitialize)LogoBox).EndInit();
        ((ISupportInitialize)StatusPictureBox).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Replaces the bundled logo with the configured one when it can be loaded.
    /// </summary>
    private void PostInitialize()
    {
        LogoBox.Image = GetApplicationFamilyImage();
    }

    #endregion InitializeComponent
}
