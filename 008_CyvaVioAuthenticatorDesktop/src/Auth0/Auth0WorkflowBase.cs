/*
 * Holds the state and helpers that the Auth0 login and logout workflows share. It keeps the
 * callback text, an accumulated error message, the token results and a cancellation source, and it
 * runs the overridable Execute on a background task. Callbacks come either from a named pipe
 * through CallbackManager or from the WebView2 through WebViewManager. Static helpers pull query
 * parameters out of the callback with a regex and flatten exceptions into text. Dispose releases
 * the cancellation source.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.Web.WebView2.WinForms;

using CyvaVio.Authenticator.Desktop.SecurityServices;
using CyvaVio.Authenticator.Desktop.Exceptions;
using CyvaVio.Authenticator.Desktop.BrowserHandlerHelpers;

namespace CyvaVio.Authenticator.Desktop.Auth0
{
    public class Auth0WorkflowBase : IDisposable
    {
        protected SecurityServicesClient securityServices;

        public string CallbackMessage { get; protected set; }
        public string ErrorMessage { get; protected set; }
        /// <summary>
        /// Cancelling this makes a pending WaitMessageFromBrowser return an empty string; one
        /// source exists per workflow and Dispose releases it.
        /// </summary>
        public CancellationTokenSource CancelTokenSrc { get; protected set; } = new CancellationTokenSource();
        public virtual bool IsCompleted { get; protected set; }
        public string UDSLongToken { get; protected set; }
        public Auth0Tokens Auth0Tokens { get; protected set; }
        
        protected readonly WebView2 _webView;

        public Auth0WorkflowBase(SecurityServicesClient securityServices, WebView2 webView)
        {
            this.securityServices = securityServices;
            _webView = webView;
        }

        public virtual void Execute()
        {
        }

        public virtual Task ExecuteAsync()
        {
            // Creating and starting the task separately schedules Execute on the default
            // scheduler, and the caller gets it back to await.
            var task =  new Task(Execute);
            task.Start();
            return task;
        }

        /// <summary>
        /// The state doubles as the pipe name, so an empty value is rejected before a pipe is
        /// created.
        /// </summary>
        protected string WaitMessageFromBrowser(string state)
        {
            if(string.IsNullOrEmpty(state))
            {
                throw new System.ArgumentException("state is empty for WaitMessageFromBrowser!");
            }

            CallbackManager callbackManager = new CallbackManager(state, CancelTokenSrc.Token);
            return callbackManager.WaitForMessage();
        }

        protected string WaitMessageFromWebViewBrowser(WebView2 webView, string auth0URL, string redirectUri, bool skipVisualization)
        {
            var urlProtocolNames = new System.Collections.Generic.List<string> { "com.cyvavio.csdesktop", "com.cyvavio.dtendesktop", "com.cyvavio.dtfrdesktop", "com.cyvavio.digitadesktop" };
            var webViewManager = new WebViewManager(webView, urlProtocolNames);
            return webViewManager.WaitMessageFromWebView(auth0URL, redirectUri, skipVisualization);
        }

        protected void WaitMessageFromWebViewBrowserSilently(WebView2 webView, string auth0URL)
        {
            var urlProtocolNames = new System.Collections.Generic.List<string> { "com.cyvavio.csdesktop", "com.cyvavio.dtendesktop", "com.cyvavio.dtfrdesktop", "com.cyvavio.digitadesktop" };
            var webViewManager = new WebViewManager(webView, urlProtocolNames);
            webViewManager.WaitMessageFromWebViewSilently(auth0URL);
        }

        public static string ExtractParam(string src, string paramName)
        {
            // The pattern captures everything after "name=" up to the next '&', matched
            // case-insensitively and not URL-decoded; for example, "state" in "a?code=x&state=42"
            // yields "42". The name is inserted into the pattern without escaping.
            return ExtractMatch(src, "\\b(" + paramName + "=)([^&]*)", 2);
        }

        public static string ExtractCode(string browserMessage)
        {
            return ExtractParam(browserMessage, "code");
        }

        public static string ExtractMatch(string src, string rePattern, int groupIndex)
        {
            GroupCollection group = Regex.Match(src, rePattern, RegexOptions.IgnoreCase).Groups;
            // check that the requested group exists and return it otherwise return empty string
            if (group.Count <= groupIndex) return "";

            return group[groupIndex].Value;
        }

        public static string ExceptionToString(Exception ex)
        {
            // if SecurityServiceException - already formatted
            if (ex is SecurityServiceException)
            {
                return ex.ToString();
            }

            return FormatException(ex);
        }
        private static string FormatException(Exception ex)
        {
            string rez = "";

            // Walks the inner-exception chain, so an outer "A" wrapping an inner "B" gives "Error:
            // A\nError: B\n".
            while (ex != null)
            {
                rez += "Error: " + ex.Message + "\n";
                ex = ex.InnerException;
            }
            return rez;
        }

        public void Dispose()
        {
            ((IDisposable)CancelTokenSrc).Dispose();
        }
    }
}
