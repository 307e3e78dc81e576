/*
 * Event data that carries one WebBrowserPage. Because the property has a setter, a handler can
 * replace the page, and the code raising the event can read the new page afterwards.
 */
using System;

namespace TelveTro.Common.Controls.Web
{
    /// <summary>
    /// Event args for the WebBrwoserPage
    /// </summary>
    public class WebBrowserPageEventArgs : EventArgs
    {
        public WebBrowserPageEventArgs(WebBrowserPage webBrowserPage)
        {
            this._webBrowserPage = webBrowserPage;
        }

        public WebBrowserPage WebBrowserPage
        {
            get { return this._webBrowserPage; }
            set { this._webBrowserPage = value; }
        }

        private WebBrowserPage _webBrowserPage;
    }
}
