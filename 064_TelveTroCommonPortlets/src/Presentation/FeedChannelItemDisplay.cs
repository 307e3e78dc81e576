using System;
using System.Windows.Forms;

using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Models;

namespace TelveTro.Common.Portlets.Presentation
{
    [CLSCompliant(false)]
    public class FeedChannelItemDisplay
    {
        public event EventHandler ReadMessagesChanged;
        private FeedChannelItemModel _feedChannelItem;
        private HtmlDocument _htmlDocument;
        private bool _isContentCollapsed = true;
        private FeedChannelImageDisplay _itemContentImageDisplay;
        private HtmlElement _itemTitleLinkDisplay;
        private HtmlElement _itemContentContainer;
        private HtmlElement _itemContentDiv;
        private bool _persistReadFeedChannelItems;
        private const string _objectTagsDivId = "objectTags";
        private const string _hiddenItemContentDivStyle = "visibility: hidden;";

        public FeedChannelItemDisplay(FeedChannelItemModel feedChannelItem, HtmlDocument htmlDocument, HtmlElement parentElement, HtmlElement itemContentContainer, bool persistReadFeedChannelItems)
        {
            _feedChannelItem = feedChannelItem;
            _htmlDocument = htmlDocument;
            _itemContentContainer = itemContentContainer;
            _persistReadFeedChannelItems = persistReadFeedChannelItems;
            
            //add the outer item content div
            HtmlElement outerItemContentDiv = htmlDocument.CreateElement("div");
            outerItemContentDiv.Style = FeedChannelStyleSource.Instance.OuterItemContentDivStyle;

            //add the plus image
            _itemContentImageDisplay = new FeedChannelImageDisplay(outerItemContentDiv);
            _itemContentImageDisplay.Image = FeedChannelImageSource.Instance.CollapsedContentsImage;
            _itemContentImageDisplay.Style = FeedChannelStyleSource.Instance.ItemContentImageStyle;
            _itemContentImageDisplay.Click += _itemContentImageDisplay_Click;
            
            //add the title link
            HtmlElement itemTitleSpanDisplay = htmlDocument.CreateElement("span");
            itemTitleSpanDisplay.SetAttribute("class", "feedItem");
            _itemTitleLinkDisplay = parentElement.Document.CreateElement("a");
            _itemTitleLinkDisplay.SetAttribute("href", feedChannelItem.Url);
            _itemTitleLinkDisplay.InnerText = feedChannelItem.Title;

            if (_feedChannelItem.IsRead)
                _itemTitleLinkDisplay.Style = FeedChannelStyleSource.Instance.ItemTitleReadStyle;
            else
                _itemTitleLinkDisplay.Style = FeedChannelStyleSource.Instance.ItemTitleUnreadStyle;

            _itemTitleLinkDisplay.Click += _itemTitleLinkDisplay_Click;
            
            itemTitleSpanDisplay.AppendChild(_itemTitleLinkDisplay);
            outerItemContentDiv.AppendChild(itemTitleSpanDisplay);
            
            parentElement.AppendChild(outerItemContentDiv);

            _itemContentDiv = htmlDocument.CreateElement("div");
            _itemContentDiv.Style = _hiddenItemContentDivStyle;
            itemContentContainer.AppendChild(_itemContentDiv);
        }

        public void Read()
        {
            if (_feedChannelItem.IsRead)
                return;

            if (_persistReadFeedChannelItems)
                DataSourceManager.Instance.Read(_feedChannelItem);

            _itemTitleLinkDisplay.Style = FeedChannelStyleSource.Instance.ItemTitleReadStyle;

            if (ReadMessagesChanged != null)
                ReadMessagesChanged(this, EventArgs.Empty);
        }

        private void AddEnclosure(FeedChannelItemEnclosureModel enclosure)
        {
            if (String.IsNullOrEmpty(enclosure.Title) &&
                String.IsNullOrEmpty(enclosure.Url))
                return;

            HtmlElement enclosureDiv = _itemContentDiv.Document.CreateElement("div");
            enclosureDiv.Style = FeedChannelStyleSource.Instance.OuterEnclosureDivStyle;

            switch (enclosure.Type)
            {
                case FeedEnclosureType.Comments:
                    FeedChannelImageDisplay.Add(enclosureDiv, FeedChannelImageSource.Instance.EnclosureCommentsImage,
                                                FeedChannelStyleSource.Instance.EnclosureImageStyle);
                    break;
                case FeedEnclosureType.Audio:
                    FeedChannelImageDisplay.Add(enclosureDiv, FeedChannelImageSource.Instance.EnclosureAudioImage,
                                                FeedChannelStyleSource.Instance.EnclosureImageStyle);
                    break;
                case FeedEnclosureType.Video:
                    FeedChannelImageDisplay.Add(enclosureDiv, FeedChannelImageSource.Instance.EnclosureVideoImage,
                                                FeedChannelStyleSource.Instance.EnclosureImageStyle);
                    break;
                case FeedEnclosureType.Image:
                    FeedChannelImageDisplay.Add(enclosureDiv, FeedChannelImageSource.Instance.EnclosurePictureImage,
                                                FeedChannelStyleSource.Instance.EnclosureImageStyle);
                    break;
                case FeedEnclosureType.Enclosure:
                    FeedChannelImageDisplay.Add(enclosureDiv, FeedChannelImageSource.Instance.EnclosureImage,
                                                FeedChannelStyleSource.Instance.EnclosureImageStyle);
                    break;
            }

            HtmlElement enclosureLink = enclosureDiv.Document.CreateElement("a");

            enclosureLink.Style = FeedChannelStyleSource.Instance.EnclosureDivStyle;
            enclosureLink.SetAttribute("href", enclosure.Url);
            enclosureLink.InnerText = enclosure.Title;
            enclosureLink.Click += enclosureLink_Click;

            enclosureDiv.AppendChild(enclosureLink);
            _itemContentDiv.AppendChild(enclosureDiv);
        }

        private void _itemContentImageDisplay_Click(object sender, HtmlElementEventArgs e)
        {
            if (_isContentCollapsed)
                Expand();
            else
                Collapse();
        }

        private void Expand()
        {
            if (!_isContentCollapsed)
               return;

            Read();

            HtmlElement publicationDateSpan = _htmlDocument.CreateElement("span");
            publicationDateSpan.Style = FeedChannelStyleSource.Instance.ItemPublicationDateStyle;
            DateTime date = (DateTime) _feedChannelItem.OriginalPublicationDate;
            publicationDateSpan.InnerText =
                StringFormatter.Format(PortletStrings.FeedChannelItemDisplay_DateTime,
                                       date.ToString("D",
                                                     Formatter.CurrentCulture),
                                       date.ToString("T",
                                                     Formatter.CurrentCulture));

            _itemContentDiv.AppendChild(publicationDateSpan);
            _itemContentDiv.AppendChild(_htmlDocument.CreateElement("br"));

            HtmlElement contentDiv = _htmlDocument.CreateElement("div");
            try
            {
                if (_feedChannelItem.Content.Contains("<iframe"))
                {
                    string[] allFrames = _feedChannelItem.Content.Split(new[] { "<iframe", "</iframe>" }, StringSplitOptions.None);
                    string content = string.Empty;
                    for (int i = 0; i < allFrames.Length; i += 2)
                        content += allFrames[i];
                    contentDiv.InnerHtml = content;
                }
                else
                {
                    contentDiv.InnerHtml = _feedChannelItem.Content;
                }
            }
            catch (Exception)
            {
                // this can occur on certain malformed pages, just skip the content
                contentDiv.InnerHtml = string.Empty;
            }
            _itemContentDiv.AppendChild(contentDiv);

            // put all the object tags in the object tag div
            foreach (HtmlElement objectElement in _itemContentDiv.GetElementsByTagName("object"))
                _htmlDocument.GetElementById(_objectTagsDivId).AppendChild(objectElement);
            foreach (HtmlElement embedElement in _itemContentDiv.GetElementsByTagName("embed"))
                _htmlDocument.GetElementById(_objectTagsDivId).AppendChild(embedElement);
            foreach (HtmlElement embedElement in _itemContentDiv.GetElementsByTagName("iframe"))
                _htmlDocument.GetElementById(_objectTagsDivId).AppendChild(embedElement);
            foreach (HtmlElement pElement in _itemContentDiv.GetElementsByTagName("p"))
            {
                if (pElement.InnerText == null)
                    _htmlDocument.GetElementById(_objectTagsDivId).AppendChild(pElement);
            }

            foreach (HtmlElement linkElement in _itemContentDiv.GetElementsByTagName("a"))
                linkElement.Click += contentLink_Click;

            foreach (FeedChannelItemEnclosureModel feedChannelItemEnclosure in _feedChannelItem.Enclosures)
            {
                if (feedChannelItemEnclosure.Type == FeedEnclosureType.Comments && (feedChannelItemEnclosure.Title.Length != 0 || feedChannelItemEnclosure.Url.Length != 0))
                    AddEnclosure(feedChannelItemEnclosure);
            }
            foreach (FeedChannelItemEnclosureModel feedChannelItemEnclosure in _feedChannelItem.Enclosures)
            {
                if (feedChannelItemEnclosure.Type != FeedEnclosureType.Comments && (feedChannelItemEnclosure.Title.Length != 0 || feedChannelItemEnclosure.Url.Length != 0)) 
                    AddEnclosure(feedChannelItemEnclosure);
            }
            
            HtmlElement hrDiv = _htmlDocument.CreateElement("div");
            hrDiv.Style = FeedChannelStyleSource.Instance.ItemContentHRDivStyle;
            hrDiv.AppendChild(_htmlDocument.CreateElement("hr"));
            _itemContentDiv.AppendChild(hrDiv);

            _itemContentDiv.Style = FeedChannelStyleSource.Instance.ContentDivStyle;
            _itemContentImageDisplay.ParentElement.AppendChild(_itemContentDiv);
            _htmlDocument.GetElementById(_objectTagsDivId).InnerHtml = string.Empty;

            _itemContentImageDisplay.Image = FeedChannelImageSource.Instance.ExpandedContentsImage;
            _isContentCollapsed = false;
        }

        private void Collapse()
        {
            if (_isContentCollapsed)
                return;

            _itemContentDiv.InnerHtml = string.Empty;
            _itemContentDiv.Style = _hiddenItemContentDivStyle;
            _itemContentContainer.AppendChild(_itemContentDiv);

            _itemContentImageDisplay.Image = FeedChannelImageSource.Instance.CollapsedContentsImage;
            _isContentCollapsed = true;
        }

        private static void _itemTitleLinkDisplay_Click(object sender, HtmlElementEventArgs e)
        {
            OnLinkClick(sender as HtmlElement);
            e.ReturnValue = false;
        }

        private static void contentLink_Click(object sender, HtmlElementEventArgs e)
        {
            OnLinkClick(sender as HtmlElement);
            e.ReturnValue = false;
        }

        private static void enclosureLink_Click(object sender, HtmlElementEventArgs e)
        {
            OnLinkClick(sender as HtmlElement);
            e.ReturnValue = false;
        }

        private static void OnLinkClick(HtmlElement htmlElement)
        {
            ExternalWebBrowser.Launch(htmlElement.GetAttribute("href"));
        }
    }
}
