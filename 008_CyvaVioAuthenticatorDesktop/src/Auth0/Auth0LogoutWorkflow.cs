/*
 * Ends a signed-in session in three independent steps: deleting the server session for
 * UDSLongToken, revoking the Auth0 refresh token, and opening the Auth0 logout URL in the WebView2
 * or in the default URL handler. A failed session delete is recorded but does not stop the Auth0
 * part. IsCompleted is set only when all three steps count as successful. Silent mode does not
 * wait for a logout callback and treats the browser step as successful.
 */
using System;
using System.Diagnostics;
using Microsoft.Web.WebView2.WinForms;

using CyvaVio.Authenticator.Desktop.SecurityServices;

namespace CyvaVio.Authenticator.Desktop.Auth0
{
    public class Auth0LogoutWorkflow : Auth0WorkflowBase
    {
        public override bool IsCompleted { get; protected set; }

        private readonly string _refreshToken;
        private readonly bool _isSilent;

        public Auth0LogoutWorkflow(string udsLongToken, string refreshToken, SecurityServicesClient securityServices, WebView2 webView, bool isSilent = false) : base(securityServices, webView)
        {
            _refreshToken = refreshToken;
            this.UDSLongToken = udsLongToken;
            _isSilent = isSilent;
        }

        public override void Execute()
        {
            // Stays false if DeleteSession throws, so IsCompleted will be false even when the
            // Auth0 logout succeeds.
            bool isCpsSessionDeleted = false;
            try
            {
                // ForceLogout needed to delete all session on server 
                isCpsSessionDeleted = (string.IsNullOrEmpty(UDSLongToken) || securityServices.DeleteSession(UDSLongToken));
            }
            catch (Exception ex)
            {
                ErrorMessage = ExceptionToString(ex);
            }

            try
            {
                string auth0URL = securityServices.GetAuth0LogoutURL();

                // revoke refresh token
                bool isRefreshTokenRevoked = string.IsNullOrEmpty(_refreshToken) || securityServices.RevokeRefreshToken(_refreshToken);

                if (_webView != null)
                {
                    if (_isSilent)
                    {
                        WaitMessageFromWebViewBrowserSilently(_webView, auth0URL);
                    }
                    else
                    {
                        CallbackMessage = WaitMessageFromWebViewBrowser(_webView, auth0URL, securityServices.Config.LogoutRedirectUri, true);
                    }
                }
                else
                {
                    System.Diagnostics.Process.Start(auth0URL);
                    // Silent mode only launches the URL, so CallbackMessage stays unset.
                    if (!_isSilent)
                    {
                        CallbackMessage = WaitMessageFromBrowser("pipe-csdesktop-logout");
                    }
                }
                // A non-silent logout counts as successful only when a callback arrived and does
                // not contain the exact, case-sensitive text "error".
                bool isLogoutSuccess = (_isSilent || (!string.IsNullOrEmpty(CallbackMessage) && !CallbackMessage.Contains("error")));

                IsCompleted = isCpsSessionDeleted && isLogoutSuccess && isRefreshTokenRevoked;
            }
            catch (Exception ex)
            {
                ErrorMessage += ExceptionToString(ex);
            }
        }
    }
}
