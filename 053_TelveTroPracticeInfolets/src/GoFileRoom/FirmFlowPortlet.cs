/*
 * Hosts a WebView2 browser inside a dashboard portlet that shows a GoFileRoom Firm Flow work page.
 * A refresh gets GoFileRoom credentials, posts an XML request for the page address, parses the XML
 * reply and loads the returned address into the embedded browser. A header click sends the same
 * address to an external browser instead. Browser setup runs asynchronously from the constructor,
 * so code that touches the browser core first awaits WaitForReady, which polls the shared isReady
 * flag and throws once a browser process failure has set isDead.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Log;
using Microsoft.Web.WebView2.WinForms;
using System.IO;
using Microsoft.Web.WebView2.Core;
using System.Collections;
using System.Collections.Generic;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice;
using System.Xml;
using System.Globalization;
using System.Diagnostics;
using System.Text;
using System.Drawing;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets.GoFileRoom
{
    using Utilities = TelveTro.Practice.Integration.GoFileRoom.Utilities;

    /// <summary>
    /// Dashboard Portlet that displays the Firm Flow canned page
    /// </summary>
    [PortletAttribute]
    public class FirmFlowPortlet : PortletBase
    {
        /// <summary>
        /// Both flags are written by the async setup and the failure event and are read by the
        /// polling loop in WaitForReady; volatile keeps each read current. Each flag is only ever
        /// changed from false to true.
        /// </summary>
        volatile bool isReady = false;
        volatile bool isDead = false;

        private System.ComponentModel.IContainer components = null;
        private WebView2 _internalWebView2;

        /// <summary>
        /// InitializeComponent must run first because InitializeAsync uses the WebView2 it creates.
        /// InitializeAsync is async void, so the constructor returns before the browser core is
        /// ready.
        /// </summary>
        public FirmFlowPortlet()
        {
            InitializeComponent();
            InitializeAsync();
        }

        /// <summary>
        /// Keeps browser profile data in a WebView2 folder under the user's local application data
        /// path. The failure handler is attached and script dialogs are turned off before isReady
        /// is set, so code released by WaitForReady finds them in place.
        /// </summary>
        private async void InitializeAsync()
        {
            var userAppData = AppConfigFile.LocalUserAppDataPath;
            var webView2Environment = Path.Combine(userAppData, "WebView2");

            var environment = await CoreWebView2Environment.CreateAsync(null, webView2Environment, null);
            await _internalWebView2.EnsureCoreWebView2Async(environment);

            _internalWebView2.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
            _internalWebView2.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;

            this.ResizeRedraw = true;

            isReady = true;
        }

        /// <summary>
        /// Polls every 500 ms until setup has finished, then throws InvalidOperationException if a
        /// process failure has been recorded. A failure reported after this check is not seen by
        /// the current caller.
        /// </summary>
        public async Task WaitForReady()
        {
            while (!isReady)
                await Task.Delay(TimeSpan.FromMilliseconds(500));

            if (isDead)
                throw new InvalidOperationException("WebView2 raised a \"ProcessFailed\"");
        }

        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e) => isDead = true;

        /// <summary>
        /// The name identifies this portal in the administrative dashboard.
        /// </summary>
        public static string PortletName
        {
            get
            {
                // Inserts the GoFileRoom brand name, in the current UI culture, into the localized
                // portlet name resource.
                return StringFormatter.Format(TelveTro.Practice.Resources.Strings.FirmFlowPortlet_PortletName, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture));
            }
        }

        /// <summary>
        /// Clicking on the header opens Firm from an external browser
        /// </summary>
        public override void HeaderClickAction()
        {
            base.HeaderClickAction();
            // Passing true sends the address to the external browser instead of the embedded view.
            NavigateToFirmFlow(true);
        }

        /// <summary>
        /// The login request runs synchronously on the calling thread; only the final load into the
        /// embedded view is awaited. Each failed step logs a warning and returns without changing
        /// what the view shows. A successful reply with an empty address also leaves the view
        /// unchanged.
        /// </summary>
        private async void NavigateToFirmFlow(bool openInExternalBrowser)
        {
            var httpRequest = Utilities.CreateHttpRequest();
            if (httpRequest == null)
            {
                Logger.Warning("Could not Authenticate: httpRequest is null.");
                return;
            }

            var loginResponse = PostRequest(httpRequest, this);
            // Item1 is the success flag. On failure Item2 holds the server message or the
            // exception text; on success it holds the page address.
            if (!loginResponse.Item1)
            {
                Logger.Warning("Could not PostRequest: " + loginResponse.Item2);
                return;
            }

            var myWorkUrlString = loginResponse.Item2;
            if (!string.IsNullOrEmpty(myWorkUrlString))
            {
                if (openInExternalBrowser)
                {
                    Utilities.LaunchInternetExplorer(new Uri(myWorkUrlString));
                }
                else
                {
                    await WaitForReady();
                    _internalWebView2.Source = new Uri(myWorkUrlString);
                }
            }
        }

        /// <summary>
        /// A refresh reloads the page inside the portlet rather than in an external browser.
        /// </summary>
        public override void RefreshData()
        {
            NavigateToFirmFlow(false);
        }

        /// <summary>
        /// Portlet can be displayed in Staff Dashboard when GFR is enabled
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                return Utilities.GoFileRoomInstalled;
            }
        }

        /// <summary>
        /// Portlet can be displayed in Staff Dashboard when GFR is enabled
        /// </summary>
        public static Hashtable ContextPrivileges
        {
            get
            {
                Hashtable hash = new Hashtable();
                // Only the Staff dashboard context is mapped to a privilege here.
                hash["Staff"] = TelveTro.PracticeSchema.Privileges.CSP_View_StaffDash_GFRFirmFlo;
                return hash;
            }
        }

        /// <summary>
        /// Scans the reply with a forward-only reader and returns (true, address) when the root
        /// element's status attribute is "1", and (false, message) otherwise. Text is taken only
        /// from CDATA sections. For example, &lt;GetFirmFlowMyWorkUrl
        /// status="1"&gt;&lt;url&gt;&lt;![CDATA[A]]&gt;&lt;/url&gt;&lt;/GetFirmFlowMyWorkUrl&gt;
        /// gives (true, "A"). A missing status leaves success false, and if there is no msg CDATA
        /// the message is null.
        /// </summary>
        private static Tuple<bool, string> ParseFirmFlowResponse(string xml)
        {
            try
            {
                string myWorkUrlString = null;
                string errorMessage = null;
                var success = false;
                var collectingErrorMessage = false;
                var collectingUrl = false;

                using (var reader = new XmlTextReader(new StringReader(xml)))
                {
                    // DTDs are ignored and no resolver is set, so no external entities or
                    // documents are fetched while the reply is read.
                    reader.DtdProcessing = DtdProcessing.Ignore;
                    reader.XmlResolver = null;

                    while (reader.Read())
                    {
                        // The msg test comes before the CDATA tests, and once msg has been seen
                        // its CDATA branch wins over the url branch. Reaching a url element turns
                        // message collection off.
                        if (reader.Name.Equals("msg", StringComparison.OrdinalIgnoreCase) && reader.NodeType == XmlNodeType.Element)
                            collectingErrorMessage = true;
                        else if (collectingErrorMessage && reader.NodeType == XmlNodeType.CDATA)
                            errorMessage = reader.Value;
                        else if (collectingUrl && reader.NodeType == XmlNodeType.CDATA)
                            myWorkUrlString = reader.Value;
                        else if (reader.Name.Equals("url", StringComparison.OrdinalIgnoreCase) && reader.NodeType == XmlNodeType.Element)
                        {
                            collectingUrl = true;
                            collectingErrorMessage = false;
                        }
                        else if (reader.Name.Equals("GetFirmFlowMyWorkUrl", StringComparison.OrdinalIgnoreCase) && reader.NodeType == XmlNodeType.Element)
                        {
                            var attr = reader.GetAttribute("status");
                            if (!string.IsNullOrEmpty(attr))
                            {
                                success = string.Equals("1", attr, StringComparison.OrdinalIgnoreCase);
                            }
                        }
                    }

                    return new Tuple<bool, string>(success, (success) ? myWorkUrlString : errorMessage);
                }
            }
            catch (System.Xml.XmlException e)
            {
                // A malformed reply raises XmlException, which is logged and returned as (false,
                // exception text).
                Logger.Warning(e);
                return new Tuple<bool, string>(false, e.ToString());
            }
        }

        /// <exception cref="System.ArgumentNullException">.</exception>
        // Requests the Firm Flow My Work URL from GoFileRoom and examines the response
        private static Tuple<bool, string> PostRequest([NotNull] IXMLHTTPRequest request, IWin32Window owner)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // The owner window is passed to the credential lookup. A missing user id or token
            // returns (false, warning) before any request is sent.
            var (uid, token) = Utilities.GetGFRCredentials(owner);

            if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(token))
            {
                var warning = $"PostRequest could not GetGFRCredentials.";
                Logger.Warning(warning);
                return new Tuple<bool, string>(false, warning);
            }

            var url = AppConfigFile.GoFileRoomUrl + "/CW/GetFirmFlowMyWorkUrl.asp";

            // The body is built with an XML writer, so the user id and token are escaped as
            // element text. No start-document call is made, so the body carries no XML
            // declaration.
            var sb = new StringBuilder();
            var writer = new XmlTextWriter(new StringWriter(sb, CultureInfo.InvariantCulture));
            writer.WriteStartElement("GetFirmFlowMyWorkUrl");

            // <version>2</version>
            writer.WriteStartElement("version");
            var gfrVersion = "2";
            writer.WriteString(gfrVersion);
            writer.WriteEndElement();

            // <uid>...</uid>
            writer.WriteStartElement("uid");
            writer.WriteString(uid);
            writer.WriteEndElement();

            // <token>...</token>
            writer.WriteStartElement("token");
            writer.WriteString(token);
            writer.WriteEndElement();

            writer.WriteEndElement(); // GetFirmFlowMyWorkUrl
            writer.Flush();

            var requestBody = sb.ToString();

            string responseXml;

            try
            {
                // The third argument, false, makes the request synchronous, so responseText is
                // complete when it is read. Any transport exception is logged, and its text is
                // returned with false.
                request.open("POST", url, false);
                request.send(requestBody);
                responseXml = request.responseText;
            }
            catch (Exception e)
            {
                Logger.Warning(e);
                return new Tuple<bool, string>(false, e.ToString());;
            }

            // Success is decided by the status attribute in the reply; the HTTP status is not
            // checked.
            return ParseFirmFlowResponse(responseXml);
        }

        /// <summary>
        /// This callback is used to activate the context menu of webview2
        /// </summary>
        private void WebView2_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // Subscribed in InitializeComponent, so it runs for the core that InitializeAsync
            // creates and attaches both page handlers to it.
            _internalWebView2.CoreWebView2.NewWindowRequested += CoreWebView2_NewWindowRequested;
            _internalWebView2.CoreWebView2.ContextMenuRequested += WebView2_ContextMenuRequested;
        }

        /// <summary>
        /// This callback is used to launch external browser in the case of navigating to another page using href or target="_blank" 
        /// </summary>
        private async void CoreWebView2_NewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs e)
        {
            await WaitForReady();

            System.Diagnostics.Process p = new System.Diagnostics.Process();
            // Handled is set for every request that reaches this point, including requests with no
            // usable address.
            e.Handled = true;
            try
            {
                p.StartInfo.UseShellExecute = true;
                // Only absolute http or https addresses are handed to the shell to open. Other
                // schemes, and relative or empty addresses, open nothing.
                if (e.Uri != null && e.Uri.Length > 0
                    && Uri.TryCreate(e.Uri, UriKind.Absolute, out var target)
                    && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
                {
                    // The checked absolute address is passed as the shell file name, so escaped
                    // characters reach the browser still escaped.
                    p.StartInfo.FileName = target.AbsoluteUri;
                    p.Start();
                }
            }
            catch (Exception err)
            {
                // A failure to start the browser is only written to the console.
                Console.WriteLine(err.Message);
            }

            return;
        }

        /// <summary>
        /// This function overwrites webview2's default context menu
        /// </summary>
        private async void WebView2_ContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs args)
        {
            await WaitForReady();

            IList<CoreWebView2ContextMenuItem> l = args.MenuItems;
            CoreWebView2ContextMenuTargetKind mkind = args.ContextMenuTarget.Kind;
            // Only the page context menu is replaced. Menus for other target kinds, such as images
            // or selected text, keep their default items.
            if (mkind == CoreWebView2ContextMenuTargetKind.Page)
            {
                // Removing from the end backwards keeps the remaining indexes valid while the list
                // shrinks.
                for (int i = l.Count - 1; i >= 0; i--)
                {
                    l.RemoveAt(i);
                }

                CoreWebView2ContextMenuItem newMenuItem1 = _internalWebView2.CoreWebView2.Environment.CreateContextMenuItem(PortletStrings.PortletWebBrowser_Refresh, null, CoreWebView2ContextMenuItemKind.Command);
                CoreWebView2ContextMenuItem newMenuItem2 = _internalWebView2.CoreWebView2.Environment.CreateContextMenuItem(PortletStrings.PortletWebBrowser_PrintPreview, null, CoreWebView2ContextMenuItemKind.Command);
                CoreWebView2ContextMenuItem newMenuItem3 = _internalWebView2.CoreWebView2.Environment.CreateContextMenuItem(PortletStrings.PortletWebBrowser_Forward, null, CoreWebView2ContextMenuItemKind.Command);
                CoreWebView2ContextMenuItem newMenuItem4 = _internalWebView2.CoreWebView2.Environment.CreateContextMenuItem(PortletStrings.PortletWebBrowser_Back, null, CoreWebView2ContextMenuItemKind.Command);

                newMenuItem2.CustomItemSelected += delegate (object send, Object ob)
                {
                    _internalWebView2.CoreWebView2.ShowPrintUI();
                };
                newMenuItem3.CustomItemSelected += delegate (object send, Object ob)
                {
                    _internalWebView2.GoForward();
                };
                newMenuItem4.CustomItemSelected += delegate (object send, Object ob)
                {
                    _internalWebView2.GoBack();
                };
                newMenuItem1.CustomItemSelected += delegate (object send, Object ob)
                {
                    _internalWebView2.Reload();
                };

                // Inserting at Count appends, so the final menu reads Refresh, Print Preview,
                // Forward, Back.
                l.Insert(l.Count, newMenuItem1);
                l.Insert(l.Count, newMenuItem2);
                l.Insert(l.Count, newMenuItem3);
                l.Insert(l.Count, newMenuItem4);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the WebView2, filling the portlet with a white background, and subscribes the
        /// initialization handler. The browser core itself is created later by InitializeAsync.
        /// </summary>
        private void InitializeComponent()
        {
            _internalWebView2 = new WebView2();
            ((System.ComponentModel.ISupportInitialize)(_internalWebView2)).BeginInit();
            SuspendLayout();
            // 
            // _internalWebView2
            // 
            _internalWebView2.AllowExternalDrop = true;
            _internalWebView2.CreationProperties = null;
            _internalWebView2.DefaultBackgroundColor = Color.White;
            _internalWebView2.Dock = DockStyle.Fill;
            _internalWebView2.Location = new Point(0, 0);
            _internalWebView2.MinimumSize = new Size(20, 20);
            _internalWebView2.Name = "_internalWebView2";
            _internalWebView2.Size = new Size(329, 350);
            _internalWebView2.TabIndex = 1;
            _internalWebView2.ZoomFactor = 1D;
            _internalWebView2.CoreWebView2InitializationCompleted += WebView2_CoreWebView2InitializationCompleted;
            // 
            // FirmFlowPortlet
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_internalWebView2);
            Name = "FirmFlowPortlet";
            Controls.SetChildIndex(_internalWebView2, 0);
            ((System.ComponentModel.ISupportInitialize)(_internalWebView2)).EndInit();
            ResumeLayout(false);
        }
    }
}
