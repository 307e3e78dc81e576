namespace TelveTro.Common.Controls.Web
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using TelveTro.Common.Controls.Properties;
    using TelveTro.Common.Glossary;
    using Infragistics.Win.UltraWinToolbars;

    /// <summary>
    /// A user control that provides a Internet Explorer user control without the address box.
    /// </summary>
    public partial class WebBrowserSansAddressEntry : UserControl, ITranslator
    {
        #region Attributes

        /// <summary>
        /// Field for web browser page
        /// </summary>
        private WebBrowserPage _webBrowserPage;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for the WebBrowserSansAddressEntry
        /// </summary>
        public WebBrowserSansAddressEntry()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets and sets the web browser page.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public WebBrowserPage WebBrowserPage
        {
            get
            {
                return _webBrowserPage;
            }

            set
            {
                // The value must not be null, since its Title and Address are read next. It is
                // stored before navigation starts, so the getter returns it even if Navigate
                // throws.
                _webBrowserPage = value;
                // The wait cursor is reset as soon as Navigate returns, so it covers only the
                // start of navigation.
                Cursor.Current = Cursors.WaitCursor;
                Text = _webBrowserPage.Title;
                _webBrowser.Navigate(_webBrowserPage.Address);
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// This UI element is responsible for updating any text 
        /// after the user has chosen a different language.
        /// </summary>
        public void PerformTranslation()
        {
            // Index 0 is the only toolbar added in InitializeComponent. The tool keys here and in
            // ToolClick must match the keys given there.
            _ultraToolbarsManager.Toolbars[0].Text = ControlStrings.WebBrowserSansAddressEntry_ToolbarText;
            _ultraToolbarsManager.Tools["backButtonTool"].SharedProps.Caption = ControlStrings.WebBrowserSansAddressEntry_BackToolbarButton;
            _ultraToolbarsManager.Tools["forwardButtonTool"].SharedProps.Caption = ControlStrings.WebBrowserSansAddressEntry_ForwardToolbarButton;
            _ultraToolbarsManager.Tools["refreshButtonTool"].SharedProps.Caption = ControlStrings.WebBrowserSansAddressEntry_RefreshToolbarButton;
            _ultraToolbarsManager.Tools["stopButtonTool"].SharedProps.Caption = ControlStrings.WebBrowserSansAddressEntry_StopToolbarButton;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the ToolClick event.
        /// </summary>
        /// <param name="sender">The object that raise the ToolClick event.</param>
        /// <param name="e">The details of the ToolClickEvent.</param>
        private void _ultraToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            string key = e.Tool.Key;
            // Keys not listed fall through to default and do nothing.
            switch (key)
            {
                case "backButtonTool":
                    // A COMException from GoBack is swallowed, so the click leaves the current
                    // page shown.
                    try
                    {
                        _webBrowser.GoBack();
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                    }

                    break;
                case "forwardButtonTool":
                    // As with Back, a COMException leaves the page unchanged.
                    try
                    {
                        _webBrowser.GoForward();
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                    }

                    break;
                case "refreshButtonTool":
                    _webBrowser.Refresh();
                    break;
                case "stopButtonTool":
                    _webBrowser.Stop();
                    break;
                default:
                    break;
            }
        }

        #endregion
    }
}
