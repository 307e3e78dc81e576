using System;

namespace TelveTro.Common.Portlets.Presentation
{
    public class HtmlElementAttributesEventArgs : EventArgs
    {
        private HtmlElementAttributes _htmlElementAttributes;

        public HtmlElementAttributesEventArgs(HtmlElementAttributes htmlElementAttributes)
        {
            _htmlElementAttributes = htmlElementAttributes;
        }

        public HtmlElementAttributes HtmlElementAttributes
        {
            get { return _htmlElementAttributes; }
        }
    }
}
