/*
 * Drives a WinForms WebView2 control through a sign-in navigation and hands back the URI at which
 * it stopped. WaitMessageFromWebView makes sure the browser core exists, navigates on the
 * control's thread, and blocks until a navigation starts on a configured desktop redirect scheme,
 * which is cancelled and returned. Core initialization reports through an event, which
 * WebView2CoreInitialize turns into a blocking wait, optionally pumping messages with a timeout.
 * The silent variant initializes that way on the calling thread, navigates, and waits a bounded
 * time for navigation to complete.
 */
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CyvaVio.Authenticator.Desktop
{
    /// <summary>
    /// Provides browser controls using Microsoft Edge serving as the web view, the forms for an
    /// embedded control to host, and utility methods to manage displaying the control when it needs to be shown.
    /// </summary>
    /// <siince>13.1.0</siince>
    internal class WebViewManager
    {
        private readonly WebView2 _webView;
        private readonly List<string> _desktopRedirectUriSchemes;

        public WebViewManager(WebView2 webView, List<string> desktopRedirectUriSchemes)
        {
            _webView = webView;
            _desktopRedirectUriSchemes = desktopRedirectUriSchemes;
        }

        /// <summary>
        /// Blocks the calling thread with no timeout; the handlers run on the control's thread, so
        /// a call from that thread would leave the wait with nothing to complete it.
        /// </summary>
        public string WaitMessageFromWebView(string auth0URL, string redirectUri, bool skipVisualization)
        {
            TaskCompletionSource<bool> navigationStartingTask = 
                new TaskCompletionSource<bool>();
            string result = null;
            // Cleared after the first completed navigation, so the control is shown once and later
            // page loads do not bring it forward again.
            bool webViewShouldBeShown = !skipVisualization;
            if (!IsCoreWebView2Created())
            {
                string webViewError = WebView2CoreInitialize();
                if (!string.IsNullOrEmpty(webViewError))
                {
                    throw new Exceptions.BrowserException("The embedded browser cannot be initialized.\n" + webViewError);
                }
            }
            // InvokeRequired is true if WebView is initialized on another thread
            _webView.Invoke((Action)(() => _webView.CoreWebView2.Navigate(auth0URL)));
            EventHandler<CoreWebView2NavigationCompletedEventArgs> navigationCompleted = (object sender, CoreWebView2NavigationCompletedEventArgs e) =>
            {
                if (webViewShouldBeShown)
                {
                    SetWebViewVisibility(true);
                    webViewShouldBeShown = false;
                }
            };
            _webView.NavigationCompleted += navigationCompleted;
            EventHandler<CoreWebView2NavigationStartingEventArgs> navigationStarting = (object sender, CoreWebView2NavigationStartingEventArgs args) =>
            {
                // Every starting URI overwrites result, so the value returned is the one that
                // matched a desktop scheme; with a scheme "app:", a start at "app:/cb?code=1" is
                // cancelled, completes the task and is returned.
                result = args.Uri.ToString();
                // Reaching the redirect URI hides the view even when its scheme is not one that
                // ends the wait.
                if (result.StartsWith(redirectUri))
                {
                    SetWebViewVisibility(false);
                }
                foreach (var scheme in _desktopRedirectUriSchemes)
                {
                    if (result.StartsWith(scheme))
                    {
                        args.Cancel = true;
                        navigationStartingTask.SetResult(true);
                        break;
                    }
                }
            };
            _webView.NavigationStarting += navigationStarting;

            // Handlers are removed only after the wait, and the view is hidden on return whatever
            // happened during navigation.
            navigationStartingTask.Task.Wait();
            _webView.NavigationStarting -= navigationStarting;
            _webView.NavigationCompleted -= navigationCompleted;
            SetWebViewVisibility(false);
            return result;
        }

        private void SetWebViewVisibility(bool isVisible)
        {
            _webView.Invoke((Action)(() =>
            {
                _webView.Visible = isVisible;
                if (isVisible)
                {
                    _webView.BringToFront();
                }
            }));
        }

        /// <summary>
        /// EnsureCoreWebView2Async is not awaited; its outcome arrives through
        /// CoreWebView2InitializationCompleted, while exceptions thrown here, such as from
        /// environment creation, reach failed.
        /// </summary>
        private async void EnsureWebView2(Action<Exception> failed)
        {

            string userDataDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Microsoft\Edge";

            // Nothing waits on this method, so a failure is handed back instead of thrown.
            try
            {
                var env = await CoreWebView2Environment.CreateAsync(null, userDataDir ?? "");
                _webView.EnsureCoreWebView2Async(env);
            }
            catch (Exception ex)
            {
                failed(ex);
            }
        }

        /// <summary>
        /// Turns the event-based initialization into a blocking call that returns an error message,
        /// or null or empty on success.
        /// </summary>
        private string WebView2CoreInitialize(bool forceMessageLoop = false)
        {
            TaskCompletionSource<bool> initializationCompletedTask = 
            new TaskCompletionSource<bool>();
            string initErrorMessage = string.Empty;
            EventHandler<CoreWebView2InitializationCompletedEventArgs> initializationCompleted = (object sender, CoreWebView2InitializationCompletedEventArgs args) =>
            {
                initErrorMessage = args.InitializationException?.Message;
                initializationCompletedTask.SetResult(true);
            };
            Action<Exception> failed = ex =>
            {
                initErrorMessage = ex.Message;
                // TrySetResult, since the completion event may already have finished the task.
                initializationCompletedTask.TrySetResult(true);
            };
            _webView.CoreWebView2InitializationCompleted += initializationCompleted;
            if (!forceMessageLoop)
            {
                // Without the message loop, initialization is started on the control's thread via
                // Invoke and the caller then waits with no timeout for that thread to deliver the
                // completion event.
                _webView.Invoke((Action)(() => EnsureWebView2(failed)));
            }
            else
            {
                EnsureWebView2(failed);
            }

            if (forceMessageLoop)
            {
                int timeInterval = 250;
                int timeOut = 5000;
                int time = 0;
                // Polls in 250 ms steps while pumping messages so events can reach this thread;
                // time runs 0, 250, ..., 5000, giving up to 21 waits, about 5.25 s, before giving
                // up.
                while (time <= timeOut && !initializationCompletedTask.Task.Wait(timeInterval))
                {
                    time += timeInterval;
                    Application.DoEvents();
                }
            }
            else
            {
                initializationCompletedTask.Task.Wait();
            }

            _webView.CoreWebView2InitializationCompleted -= initializationCompleted;

            // A timeout takes precedence; otherwise initErrorMessage is null when the event
            // reported no exception.
            if (forceMessageLoop && !initializationCompletedTask.Task.IsCompleted)
            {
                return "WebView2 initialization timeout";
            }
            return initErrorMessage;

        }

        private bool IsCoreWebView2Created()
        {
            // CoreWebView2 is read on the control's own thread, so off-thread calls re-enter this
            // method through Invoke.
            if (_webView.InvokeRequired)
            {
                bool ret = (bool)_webView.Invoke(new Func<bool>(() =>
                {
                    return IsCoreWebView2Created();
                }));
                return ret;
            }
            return _webView.CoreWebView2 != null;
        }

        public void WaitMessageFromWebViewSilently(string auth0URL)
        {
            //Initialize WebView2 using message loop. It is needed to support silent-auth in KBS library as separate thread.
            string webViewError = WebView2CoreInitialize(true);
            if (!string.IsNullOrEmpty(webViewError))
            {
                log.LogError("WaitMessageFromWebViewSilently. WebView initialization error: " + webViewError);
                return;
            }
            TaskCompletionSource<bool> navigationTask = new TaskCompletionSource<bool>();
            EventHandler<CoreWebView2NavigationCompletedEventArgs> navigationCompleted = (object sender, CoreWebView2NavigationCompletedEventArgs e) =>
            {
                navigationTask.SetResult(true);
            };
            _webView.NavigationCompleted += navigationCompleted;

            // Navigates directly rather than through Invoke, since initialization above ran on
            // this same thread.
            _webView.CoreWebView2.Navigate(auth0URL);

            //Wait for navigation in timely manner
            int timeInterval = 250;
            int timeOut = 5000;
            int time = 0;
            while (time <= timeOut && !navigationTask.Task.Wait(timeInterval))
            {
                time += timeInterval;
                Application.DoEvents();
            }
            // Any completion counts, successful or not; only a timeout of about 5.25 s is logged,
            // and the method returns either way.
            if (!navigationTask.Task.IsCompleted)
            {
                log.LogError("WaitMessageFromWebViewSilently. Error occured when navigating in WebView");
            }
            _webView.NavigationCompleted -= navigationCompleted;
        }
        private static readonly Log log = new Log(typeof(WebViewManager));
    }
}
