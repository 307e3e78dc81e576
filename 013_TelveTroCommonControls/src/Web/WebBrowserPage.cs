/*
 * Holds a fixed title, address and page type, all set once in the constructor. Nothing is
 * validated, so any of them may be null, and the fields never change afterwards.
 */
namespace TelveTro.Common.Controls.Web
{
    /// <summary>
    /// This class defines a single web page on the help control
    /// </summary>
    public class WebBrowserPage
    {
        public WebBrowserPage(string title, string address, WebBrowserPageType type)
        {
            this._title = title;
            this._address = address;
            this._type = type;
        }

        public string Title
        {
            get { return this._title; }
        }

        public string Address
        {
            get { return this._address; }
        }

        /// <summary>
        /// The type tells a web page apart from a feed channel.
        /// </summary>
        public WebBrowserPageType Type
        {
            get { return this._type; }
        }

        private readonly string _title;
        private readonly string _address;
        private readonly WebBrowserPageType _type;
    }
}
