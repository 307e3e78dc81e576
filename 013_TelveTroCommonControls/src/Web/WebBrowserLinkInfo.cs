namespace TelveTro.Common.Controls.Web
{
    /// <summary>
    /// This class is used as the user object for the tree view items in control
    /// </summary>
    public class WebBrowserLinkInfo
    {
        /// <summary>
        /// Both arguments are optional, so a tree item may exist without a page or title.
        /// </summary>
        public WebBrowserLinkInfo(WebBrowserPage webBrowserPage = null, string title = null)
        {
            this.Title = title;
            this.WebBrowserPage = webBrowserPage;
        }

        public string Title { get; private set; }

        public WebBrowserPage WebBrowserPage { get; set; }
    }
}
