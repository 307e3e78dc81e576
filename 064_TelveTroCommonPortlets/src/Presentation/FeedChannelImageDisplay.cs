using System.Windows.Forms;

namespace TelveTro.Common.Portlets.Presentation
{
    public class FeedChannelImageDisplay
    {
        private HtmlElement _imageHtmlElement;

        public FeedChannelImageDisplay(HtmlElement parentElement)
        {
            _imageHtmlElement = parentElement.Document.CreateElement("img");
            parentElement.AppendChild(_imageHtmlElement);
            _imageHtmlElement.Click += _imageHtmlElement_Click;
        }

        public HtmlElement ParentElement
        {
            get { return _imageHtmlElement.Parent; }
        }

        public string Image
        {
            get { return _imageHtmlElement.GetAttribute("src"); }
            set { _imageHtmlElement.SetAttribute("src", value); }
        }

        public string Style
        {
            get { return _imageHtmlElement.Style; }
            set { _imageHtmlElement.Style = value; }
        }

        public event HtmlElementEventHandler Click;
        public static void Add(HtmlElement parentElement, string image, string style)
        {
            HtmlElement imageHtmlElement = parentElement.Document.CreateElement("img");
            imageHtmlElement.SetAttribute("src", image);
            imageHtmlElement.Style = style;
            parentElement.AppendChild(imageHtmlElement);
        }

        private void _imageHtmlElement_Click(object sender, HtmlElementEventArgs e)
        {
            HtmlElementEventHandler handler = Click;
            if (handler != null)
                handler(sender, e);
        }
    }
}
