/*
 * Exercises the desktop sign-in library against a local HTTP host. It covers fetching the sign-in
 * configuration, building the provider login URL, exchanging a code for provider tokens and then
 * for application tokens, reporting refused or unreachable services, trial mode, and the offline
 * password, offline-login message and TOTP screens. FakeSignInHost answers each request through a
 * per-test handler and records requests and bodies in matching lists, which the assertions read by
 * index. The test that sets the static trial flag puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CyvaVio.Authenticator.Desktop;
using CyvaVio.Authenticator.Desktop.Auth0;
using CyvaVio.Authenticator.Desktop.Enums;
using CyvaVio.Authenticator.Desktop.Exceptions;
using CyvaVio.Authenticator.Desktop.SecurityServices;
using CyvaVio.Authenticator.Desktop.TOTP;
using Xunit;
using Generator = CyvaVio.Authenticator.Desktop.PasswordGenerator.Generator;

namespace Program.Tests.P008
{
    /// <summary>
    /// Stands in for the sign-in hosts on 127.0.0.1: answers each request with the handler's status
    /// and JSON, and records method, path and body.
    /// </summary>
    internal sealed class FakeSignInHost : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<HttpListenerRequest, Tuple<int, string>> handler;
        /// <summary>
        /// Requests and Bodies are appended together under one lock, so the same index in each
        /// belongs to one request. A Requests entry is the method, the path with query, and the
        /// Authorization header, separated by spaces.
        /// </summary>
        public readonly List<string> Requests = new List<string>();
        public readonly List<string> Bodies = new List<string>();

        public FakeSignInHost(Func<HttpListenerRequest, Tuple<int, string>> handler)
        {
            this.handler = handler;
            // A TcpListener bound to port 0 gets a free loopback port from the system. The probe
            // is then stopped so HttpListener can take that port for Root.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Root);
            listener.Start();
            // Requests are served one at a time on a background thread, so the thread does not
            // keep the process alive.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext c;
                    // GetContext throws once Dispose closes the listener, which ends the loop and
                    // the thread.
                    try { c = listener.GetContext(); } catch { return; }
                    using (var r = new System.IO.StreamReader(c.Request.InputStream)) lock (Requests) { Bodies.Add(r.ReadToEnd()); Requests.Add(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery + " " + c.Request.Headers["Authorization"]); }
                    // The handler returns the status code as Item1 and the JSON body as Item2, for
                    // example (404, "{}") for any unknown path in the first test.
                    var answer = handler(c.Request);
                    var bytes = Encoding.UTF8.GetBytes(answer.Item2);
                    c.Response.StatusCode = answer.Item1;
                    c.Response.ContentType = "application/json";
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public string Root { get; }

        public void Dispose() => listener.Close();
    }

    public class AuthenticatorTests
    {
        /// <summary>
        /// Builds a three-part token whose middle part is the payload in base64url: standard Base64
        /// with '=' padding trimmed, '+' turned to '-' and '/' to '_'. The first and last parts are
        /// fixed, so only the payload is meant to be read from it.
        /// </summary>
        private static string Jwt(string payload) =>
            "e30." + Convert.ToBase64String(Encoding.UTF8.GetBytes(payload)).TrimEnd('=').Replace('+', '-').Replace('/', '_') + ".sig";

        [Fact]
        public void CodeIsExchangedForProviderAndApplicationTokensAtTheConfiguredSite()
        {
            using (var host = new FakeSignInHost(r =>
            {
                var path = r.Url.AbsolutePath;
                // The provider domain points back to this same host under /idp, so the authorize
                // URL and the /idp/oauth/token exchange are served here too.
                var idp = "http://127.0.0.1:" + r.Url.Port + "/idp";
                if (path == "/api/security/v1/desktop/csdesktop/config")
                    return Tuple.Create(200, "{\"domain\":\"" + idp + "\",\"clientId\":\"cid\",\"audience\":\"aud\",\"loginRedirectUri\":\"com.cyvavio.csdesktop://login\",\"logoutRedirectUri\":\"com.cyvavio.csdesktop://logout\"}");
                if (path == "/idp/oauth/token")
                    return Tuple.Create(200, "{\"access_token\":\"" + Jwt("{\"exp\":1900000000,\"sub\":\"u1\"}") + "\",\"refresh_token\":\"r-1\",\"id_token\":\"i\",\"token_type\":\"Bearer\",\"expires_in\":3600}");
                if (path == "/api/security/v1/desktop/csdesktop/tokens")
                    return Tuple.Create(200, "{\"jwt\":\"app-jwt\",\"udsLongToken\":\"long-1\"}");
                return Tuple.Create(404, "{}");
            }))
            {
                var bundle = new ConfigurationBundle { Url = host.Root, firmId = "F42", Locale = "en-US" };
                var factory = new SecurityServicesUriFactory(bundle);
                var client = new SecurityServicesClient(factory);
                // A volatile parameter goes into the next login URL only: the first URL carries
                // initialMachineLaunch=true and the second one does not.
                factory.ParameterizedUrlBuilder.SetVolatileQueryParameter("initialMachineLaunch", "true");

                // The login URL is built from the fetched configuration's domain plus /authorize.
                // Its query carries the client id, the PKCE challenge with its S256 method, the
                // state and the firm id.
                var loginUrl = client.GetAuth0LoginURL(false, "chal", "st-1");
                Assert.StartsWith(host.Root + "idp/authorize?", loginUrl);
                Assert.Contains("client_id=cid", loginUrl);
                Assert.Contains("code_challenge=chal&code_challenge_method=S256&state=st-1", loginUrl);
                Assert.Contains("firmId=F42", loginUrl);
                Assert.Contains("initialMachineLaunch=true", loginUrl);
                Assert.DoesNotContain("initialMachineLaunch", client.GetAuth0LoginURL(false, "c2", "s2"));

                // ExtractCode takes the redirect URI the provider calls back with and returns its
                // code value, here abc123.
                var code = Auth0WorkflowBase.ExtractCode("com.cyvavio.csdesktop://login?code=abc123&state=st-1");
                var auth0 = client.GetAuth0AccessTokens(code, "verifier-1");
                // Bodies[1] is the token exchange. Index 0 is the configuration request, and this
                // assertion expects no further configuration request in between, including for the
                // second login URL.
                Assert.Contains("code=abc123", host.Bodies[1]);
                Assert.Contains("code_verifier=verifier-1", host.Bodies[1]);
                Assert.Equal("r-1", auth0.RefreshToken);
                // The expiry comes from the payload decoded out of the access token built by Jwt,
                // not from expires_in.
                Assert.Equal(1900000000L, auth0.AccessTokenExtractedData.Exp);

                // The provider access token is sent as a Bearer Authorization header and the firm
                // id in a JSON body. The answer's jwt and udsLongToken fields become JwtToken and
                // UDSLongToken.
                var tokens = client.GetSecurityServicesTokens(auth0.AccessToken, "F42");
                Assert.Equal("app-jwt", tokens.JwtToken);
                Assert.Equal("long-1", tokens.UDSLongToken);
                Assert.Equal("POST /api/security/v1/desktop/csdesktop/tokens Bearer " + auth0.AccessToken, host.Requests.Last());
                Assert.Contains("\"firmId\":\"F42\"", host.Bodies.Last());
            }
        }

        [Fact]
        public void RefusedOrUnreachableServiceGivesErrorsNotTokens()
        {
            // Every request, the configuration request included, is refused with 401.
            using (var host = new FakeSignInHost(r => Tuple.Create(401, "{\"error\":\"denied\"}")))
            {
                var client = new SecurityServicesClient(new SecurityServicesUriFactory(new ConfigurationBundle { Url = host.Root }));
                // With the third argument true, the failure comes back as a null result and an
                // ErrorMessage naming the status. Without it, the same 401 is thrown as a
                // SecurityServiceException carrying Unauthorized.
                Assert.Null(client.GetSecurityServicesTokens("access", "F1", true));
                Assert.Contains("401", client.ErrorMessage);
                var e = Assert.Throws<SecurityServiceException>(() => client.GetSecurityServicesTokens("access", "F1"));
                Assert.Equal(HttpStatusCode.Unauthorized, e.StatusCode);
                // The login URL needs the configuration, so its 401 gives an empty string and an
                // error message instead of a URL.
                Assert.Equal(string.Empty, client.GetAuth0LoginURL(false, "c", "s"));
                Assert.NotEmpty(client.ErrorMessage);
            }
            // Nothing is expected to listen on loopback port 1, so the configuration fetch fails
            // at the connection and is reported as UNEXPECTED_ISSUE.
            var offline = new SecurityServicesClient(new SecurityServicesUriFactory(new ConfigurationBundle { Url = "http://127.0.0.1:1/" }));
            Assert.Equal(SecurityServiceErrorCode.UNEXPECTED_ISSUE,
                Assert.Throws<SecurityServiceException>(() => offline.EnsureSecurityServicesConfig()).ErrorCode);
        }

        [Fact]
        public void TrialConfigurationNeverSignsInAndOnlyExplicitReasonsLaunch()
        {
            // IsTrial is static, so the finally block resets it to keep later tests from running
            // in trial mode.
            Configure.IsTrial = true;
            try
            {
                Configure.Run();
                // In trial mode both token getters give empty strings and token validation refuses
                // any value.
                Assert.Equal(string.Empty, Configure.GetSolbenorToken(false));
                Assert.Equal(string.Empty, Configure.GetCiamAccessToken(false));
                Assert.False(Configure.ValidateSolbenorToken("any"));
            }
            finally
            {
                Configure.IsTrial = false;
            }
            // A trial bundle gets no alternate authentication (null), while Unspecified is refused
            // as a launch reason with ArgumentOutOfRangeException.
            Assert.Null(AlternateAuthenticationInstance.LaunchAlternateAuthentication(new ConfigurationBundle { IsTrial = true }, 0, LaunchReason.AlternateIdentity));
            Assert.Throws<ArgumentOutOfRangeException>(() => AlternateAuthenticationInstance.LaunchAlternateAuthentication(new ConfigurationBundle(), 0, LaunchReason.Unspecified));
        }

        [Fact]
        public void OfflinePasswordScreenAcceptsOnlyTheCurrentPasswordOfItsFirm()
        {
            // The dialog is made for firm id 12345. Generator makes passwords from the current UTC
            // time and a firm id, so one made for 54321 ends in Cancel and one made for 12345 ends
            // in Success.
            using (var dialog = new OfflinePasswordInputDialog("Practice", "12345"))
            {
                dialog.Show();
                var input = (TextBox)dialog.Controls.Find("PasswordInputBox", true).Single();
                var button = (Button)dialog.Controls.Find("ContinueButton", true).Single();

                input.Text = Generator.GeneratePassword(DateTime.UtcNow, "54321");
                button.PerformClick();
                Assert.Equal(OfflineModeScreenStatus.Cancel, dialog.GetStatus());

                input.Text = Generator.GeneratePassword(DateTime.UtcNow, "12345");
                button.PerformClick();
                Assert.Equal(OfflineModeScreenStatus.Success, dialog.GetStatus());
            }
        }

        /// <summary>
        /// An offline mode manager whose screen reports acceptance at once, so the dialog can move
        /// to offline login without showing a screen.
        /// </summary>
        private sealed class OfflineAccepted : CyvaVio.Authenticator.Desktop.Interfaces.IOfflineModeScreensManager
        {
            public System.Drawing.Point ScreenPosition { get; set; }
            public bool RunOfflineModeScreen() => true;
        }

        [Fact]
        public void OfflineLoginMessageGetsItsFixedHundredPixelHeight()
        {
            // Port 1 on loopback leaves the services unreachable, so the test sets the dialog's
            // status directly instead of going through the network.
            var bundle = new ConfigurationBundle { Url = "http://127.0.0.1:1/", IsUniqueTokenSet = true };
            var factory = new SecurityServicesUriFactory(bundle);
            using (var dialog = new LoginDialog(LaunchReason.NonExistent, bundle, new SecurityServicesClient(factory), factory, new OfflineAccepted()))
            {
                // shown, so the label counts as visible; Mono has no user32 for the message hook the Shown handler sets
                try { dialog.Show(); } catch (EntryPointNotFoundException) { }
                // the offline link, once its screen is accepted, changes the status to offline login
                typeof(LoginDialog).GetMethod("ChangeStatus", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(dialog, new object[] { DialogStatus.OfflineLogin });

                Assert.NotEmpty(dialog.MessageLinkLabel.Text);
                // Once the status is offline login, the message label has the fixed height of 100
                // pixels.
                Assert.Equal(100, dialog.MessageLinkLabel.Height);
            }
        }

        [Fact]
        public void TotpScreenAcceptsTheCodeOfThePairedSecretOnly()
        {
            // A fresh random secret pairs the screen with this test only; OtpNet's Totp computes
            // the code for the current time step from the same secret.
            var secret = new TotpSecretManager().GenerateTotpSecret();
            using (var screen = new TotpOfflineModeScreen(new OtpNetAdapter(), secret))
            {
                screen.Show();
                var input = screen.Controls.OfType<TextBox>().Single();
                var button = (Button)screen.AcceptButton;

                // An arbitrary eight-digit code, expected not to match, leaves the screen
                // cancelled.
                input.Text = "12345678";
                button.PerformClick();
                Assert.Equal(OfflineModeScreenStatus.Cancel, screen.GetStatus());

                input.Text = new OtpNet.Totp(secret).ComputeTotp();
                button.PerformClick();
                Assert.Equal(OfflineModeScreenStatus.Success, screen.GetStatus());
            }
        }
    }
}
