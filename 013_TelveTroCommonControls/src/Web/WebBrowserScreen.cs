namespace TelveTro.Common.Controls.Web
{
    using System;
    using TelveTro.Common.Controls.IUI;
    using TelveTro.Common.Controls.Properties;

    /// <summary>
    /// A "Screen" for showing a web browser document.
    /// </summary>
    [Screen("Web Browser Screen", typeof(WebBrowserLinkInfo), "tbd", false, true, true)]
    [ZenlelixHelpAttribute("Navigation\\csh_webbrowserscreen.htm")]
    public partial class WebBrowserScreen : ApplicationScreenBase
    {
        #region Constructors

        /// <summary>
        /// Constructor for the WebBrowserScreen
        /// </summary>
        public WebBrowserScreen()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Update the data in the passed object with the data in the form.
        /// </summary>
        /// <param name="webBrowserLinkInfo">Object to be updated.</param>
        public void GetLinkInfo(WebBrowserLinkInfo webBrowserLinkInfo)
        {
            if (webBrowserLinkInfo == null)
            {
                throw new ArgumentNullException("webBrowserLinkInfo");
            }

            // Stores the page last assigned to the browser control, which SetLinkInfo shows again
            // when the screen returns.
            webBrowserLinkInfo.WebBrowserPage = _helpBrowser.WebBrowserPage;
        }

        /// <summary>
        /// Update the form with the data in the passed object.
        /// </summary>
        /// <param name="webBrowserLinkInfo">Object to get data from.</param>
        public void SetLinkInfo(WebBrowserLinkInfo webBrowserLinkInfo)
        {
            if (webBrowserLinkInfo == null)
            {
                throw new ArgumentNullException("webBrowserLinkInfo");
            }

            // A null Title falls back to the translated default title.
            Text = webBrowserLinkInfo.Title ?? ControlStrings.WebBrowserScreen_WebBrowserDefualtTitle;
            // A null page opens the home page. The setter always navigates, so the page reloads
            // each time the screen is shown.
            _helpBrowser.WebBrowserPage = webBrowserLinkInfo.WebBrowserPage ?? WebBrowserPageAddresses.Instance.TelveTroHomePage;
        }

        #endregion Methods

        #region Event Overrid

        /// <summary>
        /// OnShowScreen called when application screen is selected
        /// </summary>
        protected override void OnShowScreen()
        {
            // A LinkInfo of another type throws InvalidCastException here.
            WebBrowserLinkInfo linkInfo = (WebBrowserLinkInfo)LinkInfo;

            // With no LinkInfo the browser keeps whatever page it last showed.
            if (linkInfo != null)
            {
                SetLinkInfo(linkInfo);
            }

            base.OnShowScreen();
        }

        /// <summary>
        /// OnScreenChanging called when application screen is being deselected
        /// </summary>
        /// <param name="e">ScreenChanging parameter</param>
        protected override void OnScreenChanging(ScreenChangingEventArgs e)
        {
            WebBrowserLinkInfo linkInfo = (WebBrowserLinkInfo)LinkInfo;

            // With no LinkInfo nothing is saved.
            if (linkInfo != null)
            {
                GetLinkInfo(linkInfo);
            }

            base.OnScreenChanging(e);
        }
        #endregion Event Overrid
    }
}
