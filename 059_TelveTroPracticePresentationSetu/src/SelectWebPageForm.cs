/*
 * Lets the user type an address, browse to it in an embedded WebView2, and confirm the page;
 * callers then read Url and DocumentTitle. The constructor starts the browser setup without
 * awaiting it, so the Go and navigation handlers first await WaitForReady. WaitForReady polls
 * until setup finishes, then throws if the browser process has reported a failure. OK is enabled
 * only while the browser's current address has both a host part and a path.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Images;
using TelveTro.Practice.Resources;
using JetBrains.Annotations;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Summary description for SelectWebPageForm.
    /// </summary>
    [RememberSizeAndLocation]
    public partial class SelectWebPageForm : JalsaLiaForm
    {
        /// <summary>
        /// The setup code and the ProcessFailed handler write these flags, and the polling loop in
        /// WaitForReady reads them.
        /// </summary>
        private volatile bool isReady;
        private volatile bool isDead;

        public SelectWebPageForm()
        {
            InitializeComponent();
            // This call is fire-and-forget: the constructor returns before the browser is ready.
            InitializeAsync();
        }

        private async void InitializeAsync()
        {
            var appData = Path.Combine(AppConfigFile.LocalUserAppDataPath, "WebView2");
            // A null browser folder selects the installed WebView2 runtime, and the user data
            // folder is a "WebView2" directory under the local user app data path.
            var environment = await CoreWebView2Environment.CreateAsync(null, appData);
            await _webView.EnsureCoreWebView2Async(environment);
            // CoreWebView2 exists only after EnsureCoreWebView2Async completes, so the handler and
            // settings can be attached only here.
            _webView.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
            // Script alert, confirm and prompt calls from the page show no default dialogs.
            _webView.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;

            ResizeRedraw = true;

            // The flag is set last, so waiters resume only after the handler and settings above
            // are in place.
            this.isReady = true;
        }

        /// <summary> Ensure that when we call _webview.Source we are initialized and ready </summary>
        /// <remarks>
        /// NavigationCompleted can be raised before we are fully initialized.
        /// </remarks>        
        public async Task WaitForReady()
        {
            // There is no timeout; the loop ends only when InitializeAsync sets isReady.
            while (!isReady)
            {
                await Task.Delay(TimeSpan.FromMilliseconds(500));
            }

            if (isDead)
            {
                throw new InvalidOperationException($"{nameof(WebView2)} raised a \"ProcessFailed\"");
            }
        }

        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            isDead = true;
        }

        /// <summary>
        /// Translates all of the text in the form
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _label.Text = Strings.SelectWebPageForm_Web_page;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            this.Text = Strings.SelectWebPageForm_Title_Text;
        }

        /// <summary>
        /// Disables the go and OK buttons, sets the go button image and
        /// puts the focus in the address box.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Both buttons start disabled until SetEnabled runs on a text change or a completed
            // navigation.
            _goButton.Enabled = false;
            _okButton.Enabled = false;
            _goButton.Image = Loader.LoadImage("NavigateRightGreenArrow");
            _urlTextbox.Select();
        }

        #region Button Actions

        void _okButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void _urlTextbox_TextChanged(object sender, EventArgs e)
        {
            SetEnabled();
        }

        private void SetEnabled()
        {
            // A URI such as about:blank has an empty Authority, so OK stays disabled until a real
            // host has loaded.
            _okButton.Enabled = _webView.Source != null && !string.IsNullOrEmpty(_webView.Source.Authority) && !string.IsNullOrEmpty(_webView.Source.AbsolutePath);
            _goButton.Enabled = !string.IsNullOrEmpty(_urlTextbox.Text);
        }

        private async void _goButton_Click(object sender, EventArgs e)
        {
            await WaitForReady();
            Uri uri;
            if (Uri.TryCreate(EnusreHttp(_urlTextbox.Text), UriKind.Absolute, out uri))
                _webView.Source = uri;
        }

        private string EnusreHttp(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return url;

            return "https://" + url;
        }

        #endregion

        [CanBeNull]
        public Uri Url
        {
            // The getter reads the browser's current address, while the setter only fills the
            // textbox and does not navigate.
            get { return new Uri(_webView.Source.AbsoluteUri); }
            set { _urlTextbox.Text = value == null ? string.Empty : value.AbsoluteUri; }
        }

        [CanBeNull]
        public string DocumentTitle => _webView.CoreWebView2.DocumentTitle.ToString();

        private void _urlTextbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' && ActiveControl == _urlTextbox)
            {
                // A disabled button cannot take focus, so pressing Enter with an empty address
                // does nothing.
                if (_goButton.CanFocus)
                {
                    _goButton.Focus();
                    _goButton.PerformClick();
                }
            }
        }

        private async void Webview2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            await WaitForReady();
            // This copies the final address, after any redirects, into the textbox. Setting Text
            // fires TextChanged only when the text differs, so the explicit SetEnabled covers the
            // case where the text is unchanged.
            _urlTextbox.Text = _webView.Source.AbsoluteUri;
            SetEnabled();
        }
    }
}
