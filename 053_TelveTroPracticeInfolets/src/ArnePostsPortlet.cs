/*
 * Hosts a WebView2 browser in a dashboard portlet that shows a community discovery page. The
 * constructor builds the control and starts browser setup in the background, and that setup sets a
 * ready flag when it finishes. OnInitialized and PerformTranslation poll that flag through
 * WaitForReady before they use the browser. A process-failure event sets a second flag, which
 * WaitForReady turns into an exception. Clicking the header opens the forum root in an external
 * browser.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Dashboard;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice.Resources;
using Strings = TelveTro.Practice.Resources.Strings;
using JetBrains.Annotations;
using Microsoft.Web.WebView2.Core;
using TelveTro.PracticeSchema;
using System.Threading.Tasks;

namespace TelveTro.Practice.Infolets
{
    public class ArnePostsPortlet : PortletBase
    {
        /// <summary>
        /// WaitForReady's polling loop reads these flags while setup code and the failure handler
        /// write them.
        /// </summary>
        private volatile bool isReady = false;
        private volatile bool isDead = false;

        private System.ComponentModel.IContainer components = null;
        private Microsoft.Web.WebView2.WinForms.WebView2 _webView;
        readonly Uri ArneUrl = new Uri("https://community.example/community/");
        readonly Uri ArneMostRecentPostsUrl = new Uri("https://community.example/community/discovery/PracticeDiscoveryWidget.aspx");

        public ArnePostsPortlet()
        {
            this.InitializeComponent();
            this.InitializeAsync();
        }

        /// <summary>
        /// Keeps the browser profile in a WebView2 subfolder of the per-user app data folder, and
        /// sets isReady only after the core browser is attached and configured.
        /// </summary>
        private async void InitializeAsync()
        {
            var appCacheFolder = AppConfigFile.LocalUserAppDataPath;
            var webView2Folder = System.IO.Path.Combine(appCacheFolder, "WebView2");
            var environment = await CoreWebView2Environment.CreateAsync(userDataFolder: webView2Folder);
            await _webView.EnsureCoreWebView2Async(environment);
            _webView.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
            _webView.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;
            ResizeRedraw = true;
            isReady = true;
        }

        /// <summary>
        /// Checks every 500 ms, so setup that takes 1.2 s makes this wait 1.5 s. Once setup is
        /// done, it throws if a process failure was already recorded. A failure reported after this
        /// check does not affect the caller.
        /// </summary>
        public async Task WaitForReady()
        {
            while (!this.isReady)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(500));
            }
            if (this.isDead)
            {
                throw new InvalidOperationException("WebView2 raised a \"ProcessFailed\"");
            }
        }

        /// <summary>
        /// Only records the failure, which shows up on the next WaitForReady call.
        /// </summary>
        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            this.isDead = true;
        }

        public static string PortletName => StringFormatter.Format(Strings.ArnePostsPortlet_PortletName, BrandManager.GetProductName(Formatter.CurrentUICulture));

        /// <summary>
        /// Assigns Source only after the core browser exists, so navigation comes after setup.
        /// </summary>
        protected override async void OnInitialized()
        {
            base.OnInitialized();
            await WaitForReady();
            _webView.Source = ArneMostRecentPostsUrl;
        }

        public override async void PerformTranslation()
        {
            // Waits first so that the browser's context menu exists before it is translated.
            await WaitForReady();
            base.PerformTranslation();
            Utilities.PerformTranslationContextMenuStrip(_webView.ContextMenuStrip);
        }

        /// <summary>
        /// Opens the forum root, not the discovery page shown in the portlet.
        /// </summary>
        public override void HeaderClickAction()
        {
            base.HeaderClickAction();
            TelveTro.Practice.Integration.GoFileRoom.Utilities.LaunchInternetExplorer(ArneUrl);
        }

        /// <summary>
        /// Unavailable in the virtual-office environment and for brand IDs "DT" and "DPM"; every
        /// other brand gets it.
        /// </summary>
        public static bool IsAvailable
        {
            get
            {
                return
                    !ZenlelixEnvironment.ZenlelixVirtualOffice &&
                    BrandManager.BrandId != "DT" &&
                    BrandManager.BrandId != "DPM";
            }
        }

        /// <summary>
        /// Builds a new table on each read and maps all four dashboard contexts to the same
        /// forum-view privilege.
        /// </summary>
        public static System.Collections.Hashtable ContextPrivileges
        {
            get
            {
                System.Collections.Hashtable PrivilegeHash = new System.Collections.Hashtable();
                PrivilegeHash["Home"] = Privileges.CSP_View_HomeDash_ArneForum;
                PrivilegeHash["Firm"] = Privileges.CSP_View_HomeDash_ArneForum;
                PrivilegeHash["Staff"] = Privileges.CSP_View_HomeDash_ArneForum;
                PrivilegeHash["Client"] = Privileges.CSP_View_HomeDash_ArneForum;
                return PrivilegeHash;
            }
        }

        #region IDisposable

        /// <summary>
        /// Releases the unmanaged resources used by the Portlet and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._webView = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)(this._webView)).BeginInit();
            this.SuspendLayout();
            // 
            // _webView
            // 
            this._webView.AllowExternalDrop = true;
            this._webView.CreationProperties = null;
            this._webView.DefaultBackgroundColor = System.Drawing.Color.White;
            this._webView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._webView.Location = new System.Drawing.Point(0, 0);
            this._webView.MinimumSize = new System.Drawing.Size(20, 20);
            this._webView.Name = "_webView";
            this._webView.Size = new System.Drawing.Size(329, 350);
            this._webView.TabIndex = 1;
            this._webView.ZoomFactor = 1D;
            // 
            // ArnePostsPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._webView);
            this.Name = "ArnePostsPortlet";
            this.Controls.SetChildIndex(this._webView, 0);
            ((System.ComponentModel.ISupportInitialize)(this._webView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
