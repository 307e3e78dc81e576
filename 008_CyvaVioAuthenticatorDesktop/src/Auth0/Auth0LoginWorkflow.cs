/*
 * Runs one interactive Auth0 sign-in with PKCE and turns the result into this application's
 * security-service tokens. Execute builds a code verifier, its challenge and a random state, then
 * asks SecurityServicesClient for the login URL. It shows that URL either in the embedded WebView2
 * or in the system's default URL handler, and in the second case waits on a named pipe for the
 * callback. The authorization code from the callback is exchanged with the verifier for Auth0
 * tokens, and the Auth0 access token is then exchanged for JwtToken and UDSLongToken. Any recorded
 * error clears the tokens and runs an Auth0 logout in the finally block, unless the external
 * browser itself failed.
 */
using System;
using System.Diagnostics;

using CyvaVio.Authenticator.Desktop.Utilities;
using CyvaVio.Authenticator.Desktop.SecurityServices;
using CyvaVio.Authenticator.Desktop.Exceptions;
using CyvaVio.Authenticator.Desktop.Localizations;
using Microsoft.Web.WebView2.WinForms;

namespace CyvaVio.Authenticator.Desktop.Auth0
{
    public class Auth0LoginWorkflow : Auth0WorkflowBase
    {
        public string JwtToken { get; private set; }
        /// <summary>
        /// Completion needs both the security-service JWT and the Auth0 access token, so a partial
        /// exchange or the finally block's token clearing makes this false.
        /// </summary>
        public override bool IsCompleted => !string.IsNullOrEmpty(this.JwtToken) && !string.IsNullOrEmpty(this.Auth0Tokens?.AccessToken);

        private readonly bool _mfaOption;
        private readonly string _firmId;

        public Auth0LoginWorkflow(string firmId, bool mfaOption, SecurityServicesClient securityServices, WebView2 webView) : base(securityServices, webView)
        {
            _firmId = firmId;
            _mfaOption = mfaOption;
        }

        public override void Execute()
        {
            // Starts true so that any error ends in an Auth0 logout in the finally block; only a
            // failed external-browser launch or a non-zero browser exit clears it.
            bool isLogoutRequired = true; 

            try
            {
                // Reset first because later steps append with += and the finally block decides on
                // logout by testing this for emptiness.
                ErrorMessage = string.Empty;
                // The verifier stays in this method and is sent only in the token exchange below,
                // while just its derived challenge goes into the login URL.
                string codeVerifier = CommonHelpers.GenerateCodeVerifier();
                string codeChallenge = CommonHelpers.GetCodeChallenge(codeVerifier);
                // The GUID is the request state and also the pipe name that WaitMessageFromBrowser
                // listens on, so each sign-in gets its own pipe.
                string state = Guid.NewGuid().ToString();

                string auth0URL = securityServices.GetAuth0LoginURL(_mfaOption, codeChallenge, state);

                if (string.IsNullOrEmpty(auth0URL))
                {
                    // provide an error to the user and let them report the issue
                    ErrorMessage = string.IsNullOrEmpty(securityServices.ErrorMessage) ? Localization.ErrorText_EmptyAuthUrl : securityServices.ErrorMessage;
                    // ErrorMessage is non-empty here, so the finally block still performs the
                    // logout round-trip after this return.
                    return;
                }

                // WebView mode
                if (_webView != null)
                {
                    // WebView mode returns whatever WebViewManager captures for LoginRedirectUri,
                    // with the page shown to the user.
                    CallbackMessage = WaitMessageFromWebViewBrowser(_webView, auth0URL, securityServices.Config.LoginRedirectUri, false);
                }
                else
                {
                    using (Process ps = new Process())
                    {
                        try
                        {
                            // Use the URL to launch the default browser
                            ps.StartInfo.FileName = auth0URL;
                            ps.StartInfo.UseShellExecute = true;
                            ps.EnableRaisingEvents = true;  // need to Exit event be raised
                            // On a non-zero exit code the handler records the error, skips the
                            // logout and cancels CancelTokenSrc, which ends the pipe wait below
                            // with an empty string.
                            ps.Exited += (sender, e) => {
                                var prs = (Process)sender;
                                if (prs.ExitCode != 0)
                                {
                                    ErrorMessage = string.Format("{0} {1}\n",Localization.ErrorText_ExternalBrowserError, prs.ExitCode);
                                    isLogoutRequired = false;
                                    CancelTokenSrc.Cancel();
                                }
                            };
                            ps.Start();
                        }
                        catch (Exception ex)
                        {
                            isLogoutRequired = false;
                            throw new BrowserException(Localization.ErrorText_ExternalBrowserError, ex);
                        }

                        // Blocks until a message arrives on the pipe named after state, or until
                        // CancelTokenSrc is cancelled.
                        CallbackMessage = WaitMessageFromBrowser(state);
                    }

                    // the callback has to answer this sign-in request
                    if (!string.IsNullOrEmpty(CallbackMessage) &&
                        !string.Equals(ExtractParam(CallbackMessage, "state"), state, StringComparison.Ordinal))
                    {
                        // The mismatched response is cleared so the public CallbackMessage never
                        // exposes it after the throw.
                        CallbackMessage = string.Empty;
                        throw new InvalidOperationException("The sign-in response does not match the sign-in request.");
                    }
                }
                
                // ExtractCode takes the value of the "code" query parameter, for example "abc"
                // from "...?code=abc&state=...".
                var code = ExtractCode(CallbackMessage);

                // The same verifier whose challenge went into the login URL must accompany the
                // code here.
                this.Auth0Tokens =  securityServices.GetAuth0AccessTokens(code, codeVerifier);
                // The response may be null, hence the null-conditional reads; failures are
                // reported through securityServices.ErrorMessage rather than thrown.
                var response = securityServices.GetSecurityServicesTokens(this.Auth0Tokens.AccessToken, _firmId, true);
                JwtToken = response?.JwtToken;
                UDSLongToken = response?.UDSLongToken;

                if (!string.IsNullOrEmpty(securityServices.ErrorMessage))
                {
                    ErrorMessage = securityServices.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                // Appended, so a message set earlier in this run is kept ahead of the exception
                // text.
                ErrorMessage += ExceptionToString(ex);
            }
            finally
            {
                if (!string.IsNullOrEmpty(ErrorMessage) && isLogoutRequired)
                {
                    try
                    {
                        // The tokens are cleared before logging out, so IsCompleted reports false
                        // after any failure.
                        this.Auth0Tokens = null;
                        JwtToken = null;
                        UDSLongToken = null;

                        string auth0LogoutURL = securityServices.GetAuth0LogoutURL();
                        if (_webView != null)
                        {
                            WaitMessageFromWebViewBrowser(_webView, auth0LogoutURL, securityServices.Config.LogoutRedirectUri, true);
                        }
                        else
                        {
                            System.Diagnostics.Process.Start(auth0LogoutURL);
                            // The external-browser logout waits on a fixed pipe name instead of
                            // the per-request state.
                            WaitMessageFromBrowser("pipe-csdesktop-logout");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The logout failure text replaces any earlier message.
                        ErrorMessage = ExceptionToString(ex);
                    }
                }
            }
        }
    }
}
