using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Models;

namespace TelveTro.Common.Portlets.Presentation
{
    [CLSCompliant(false)]
    public class FeedChannelDisplay
    {
        private readonly List<FeedChannelItemDisplay> _feedChannelItemDisplays = new List<FeedChannelItemDisplay>();
        private FeedChannelModel _feedChannel;
        private HtmlDocument _htmlDocument;
        private HtmlElement _mainDiv;
        private HtmlElement _title;
        private HtmlElement _todayDiv;
        private HtmlElement _lastSevenDaysDiv;
        private HtmlElement _olderDateDiv;
        private const string _backgroundDivId = "backgroundDiv";
        private const string _objectTagsDivId = "objectTags";
        private bool _persistReadFeedChannelItems;

        public void Add(FeedChannelModel feedChannel, Uri feedChannelUrl, HtmlDocument htmlDocument, int widthOfDisplay, bool persistReadFeedChannelItems)
        {
            if (feedChannel == null)
                return;

            _feedChannel = feedChannel;
            _feedChannel.FeedChannelItems.Sort();
            _htmlDocument = htmlDocument;
            _persistReadFeedChannelItems = persistReadFeedChannelItems;

            AddMainDiv(widthOfDisplay);
            AddTitle(feedChannelUrl, feedChannel.Link);
            AddFeedChannelItems();

            UpdateUnreadMessages();
        }

        public void SetAllFeedChannelItemsRead()
        {
            foreach (FeedChannelItemDisplay feedChannelItemDisplay in _feedChannelItemDisplays)
            {
                feedChannelItemDisplay.ReadMessagesChanged -= feedChannelItemDisplay_ReadMessagesChanged;
                feedChannelItemDisplay.Read();
                feedChannelItemDisplay.ReadMessagesChanged += feedChannelItemDisplay_ReadMessagesChanged;
            }

            DataSourceManager.Instance.ReadAll(_feedChannel);

            UpdateUnreadMessages();
        }

        public void ChangeTitle(string title)
        {
            _title.InnerText = title;
            _feedChannel.Title = title;
            UpdateUnreadMessages();
        }

        private void AddMainDiv(int widthOfDisplay)
        {
            HtmlElement backgroundDiv = _htmlDocument.CreateElement("div");
            backgroundDiv.Id = _backgroundDivId;
            backgroundDiv.Style = FeedChannelStyleSource.Instance.BackgroundDivStyle(widthOfDisplay);

            _mainDiv = _htmlDocument.CreateElement("div");
            _mainDiv.Style = FeedChannelStyleSource.Instance.MainDivStyle;

            backgroundDiv.AppendChild(_mainDiv);
            _htmlDocument.Body.AppendChild(backgroundDiv);
        }

        private void AddTitle(Uri feedChannelUrl, string feedChannelLink)
        {
            // add the outer title div
            HtmlElement titleDiv = _htmlDocument.CreateElement("div");
            titleDiv.SetAttribute("class", "feedChannelTitle");
            titleDiv.Style = FeedChannelStyleSource.Instance.OuterTitleDivStyle;

            // add the favicon
            bool hasFavIcon = false;
            if (feedChannelUrl != null)
            {
                FavIconSource.Instance.BitmapFromUrl(feedChannelUrl);
                string filePath = FavIconSource.Instance.FullPathFromUrl(feedChannelUrl);

                if (File.Exists(filePath))
                {
                    FeedChannelImageDisplay.Add(titleDiv, filePath, FeedChannelStyleSource.Instance.TitleImageStyle);
                    hasFavIcon = true;
                }
            }

            // add the title
            if (string.IsNullOrEmpty(feedChannelLink))
            {
                _title = _htmlDocument.CreateElement("div");
                _title.InnerText = _feedChannel.Title;

                if (hasFavIcon)
                    _title.Style = FeedChannelStyleSource.Instance.TitleDivStyle;
                else
                    _title.Style = FeedChannelStyleSource.Instance.TitleDivWithoutImageStyle;
            }
            else
            {
                _title = _htmlDocument.CreateElement("a");
                _title.InnerText = _feedChannel.Title;
                _title.SetAttribute("href", feedChannelLink);
                _title.Click += _title_Click;

                if (hasFavIcon)
                    _title.Style = FeedChannelStyleSource.Instance.TitleLinkStyle;
                else
                    _title.Style = FeedChannelStyleSource.Instance.TitleLinkWithoutImageStyle;
            }

            titleDiv.AppendChild(_title);
            _mainDiv.AppendChild(titleDiv);
        }

        void _title_Click(object sender, HtmlElementEventArgs e)
        {
            // The channel link comes from the feed's content, so a link to a local file or
            // program is not launched.
            string link = _title.GetAttribute("href");
            Uri uri;
            if (!Uri.TryCreate(link, UriKind.Absolute, out uri) || !uri.IsFile)
                ExternalWebBrowser.Launch(link);
            e.ReturnValue = false;
        }

        private void AddFeedChannelItems()
        {
            HtmlElement itemContainer = _htmlDocument.CreateElement("div");

            _todayDiv = null;
            _lastSevenDaysDiv = null;
            _olderDateDiv = null;

            _feedChannelItemDisplays.Clear();
            DateTime currentDate = DateTime.Now;
            for (int i = 0; i != _feedChannel.FeedChannelItems.Count; ++i)
            {
                FeedChannelItemModel feedChannelItemModel = _feedChannel.FeedChannelItems[i];
                if (feedChannelItemModel.IsDeleted)
                    continue;

                if (IsInTodayRange(currentDate, _feedChannel.FeedChannelItems[i].OriginalPublicationDate.Value))
                {
                    feedChannelItemModel.DateType = FeedChannelItemDateType.Today;
                    if (_todayDiv == null)
                    {
                        _todayDiv = _htmlDocument.CreateElement("div");
                        AddDateTitle(_todayDiv, PortletStrings.TodayText);
                    }
                }
                else if (IsInLastSevenDaysRange(currentDate, _feedChannel.FeedChannelItems[i].OriginalPublicationDate.Value))
                {
                    feedChannelItemModel.DateType = FeedChannelItemDateType.LastSevenDays;
                    if (_lastSevenDaysDiv == null)
                    {
                        _lastSevenDaysDiv = _htmlDocument.CreateElement("div");
                        AddDateTitle(_lastSevenDaysDiv, PortletStrings.LastSevenDaysText);
                    }
                }
                else if (IsInOlderDateRange(currentDate, _feedChannel.FeedChannelItems[i].OriginalPublicationDate.Value))
                {
                    feedChannelItemModel.DateType = FeedChannelItemDateType.Older;
                    if (_olderDateDiv == null)
                    {
                        _olderDateDiv = _htmlDocument.CreateElement("div");
                        AddDateTitle(_olderDateDiv, PortletStrings.OlderDateText);
                    }
                }
                
                if ((feedChannelItemModel.DateType == FeedChannelItemDateType.Today)
                    || (feedChannelItemModel.DateType == FeedChannelItemDateType.LastSevenDays)
                    || (feedChannelItemModel.DateType == FeedChannelItemDateType.Older))
                {
                    FeedChannelItemDisplay feedChannelItemDisplay = new FeedChannelItemDisplay(feedChannelItemModel,
                                                                                               _htmlDocument,
                                                                                               _mainDiv,
                                                                                               itemContainer,
                                                                                               _persistReadFeedChannelItems);

                    feedChannelItemDisplay.ReadMessagesChanged += feedChannelItemDisplay_ReadMessagesChanged;
                    _feedChannelItemDisplays.Add(feedChannelItemDisplay);
                }
            }

            _mainDiv.AppendChild(itemContainer);

            HtmlElement objectTagsDiv = _htmlDocument.CreateElement("div");
            objectTagsDiv.Id = _objectTagsDivId;
            objectTagsDiv.Style = "display:none;";
            _htmlDocument.Body.AppendChild(objectTagsDiv);
        }

        private void AddDateTitle(HtmlElement dateTitleElement, string title)
        {
            // add the outer date title div
            HtmlElement outerDateTitleDiv = _htmlDocument.CreateElement("div");
            outerDateTitleDiv.Style = FeedChannelStyleSource.Instance.OuterDateTitleDivStyle;

            // add the image
            FeedChannelImageDisplay.Add(outerDateTitleDiv, FeedChannelImageSource.Instance.FeedImage, FeedChannelStyleSource.Instance.DateTitleImageStyle);

            // add the text
            dateTitleElement.InnerText = title;
            dateTitleElement.Style = FeedChannelStyleSource.Instance.DateTitleDivStyle;
            outerDateTitleDiv.AppendChild(dateTitleElement);

            // add the hr
            HtmlElement dateTitleHrDiv = _htmlDocument.CreateElement("div");
            dateTitleHrDiv.Style = FeedChannelStyleSource.Instance.DateTitleHRDivStyle;
            dateTitleHrDiv.AppendChild(_htmlDocument.CreateElement("hr"));
            outerDateTitleDiv.AppendChild(dateTitleHrDiv);

            _mainDiv.AppendChild(outerDateTitleDiv);
        }

        private void feedChannelItemDisplay_ReadMessagesChanged(object sender, EventArgs e)
        {
            UpdateUnreadMessages();
        }

        private void UpdateUnreadMessages()
        {
            int unreadTodaysMessages = 0, unreadLastSevenDaysMessages = 0, unreadOlderMessages = 0;

            foreach (FeedChannelItemModel feedChannelItemModel in _feedChannel.FeedChannelItems)
            {
                if (feedChannelItemModel.IsDeleted)
                    continue;

                if (feedChannelItemModel.IsRead)
                    continue;

                switch (feedChannelItemModel.DateType)
                {
                    case FeedChannelItemDateType.Today:
                        unreadTodaysMessages += 1;
                        break;
                    case FeedChannelItemDateType.LastSevenDays:
                        unreadLastSevenDaysMessages += 1;
                        break;
                    case FeedChannelItemDateType.Older:
                        unreadOlderMessages += 1;
                        break;
                    default:
                        continue;
                }
            }
           int totalNumberOfUnreadFeeds = unreadTodaysMessages + unreadLastSevenDaysMessages + unreadOlderMessages;
        
            UpdateUnreadMessages(_title, _feedChannel.Title, totalNumberOfUnreadFeeds);
            if (_todayDiv != null)
                UpdateUnreadMessages(_todayDiv, PortletStrings.TodayText, unreadTodaysMessages);
            if (_lastSevenDaysDiv != null)
                UpdateUnreadMessages(_lastSevenDaysDiv, PortletStrings.LastSevenDaysText, unreadLastSevenDaysMessages);
            if (_olderDateDiv != null)
                UpdateUnreadMessages(_olderDateDiv, PortletStrings.OlderDateText, unreadOlderMessages);
        }

        private static void UpdateUnreadMessages(HtmlElement htmlElement,
                                                 string title, int unreadMessages)
        {
            htmlElement.InnerText = (unreadMessages == 0)
                                        ? title
                                        : StringFormatter.Format(PortletStrings.FeedChannelDisplay_FeedTitleAndCount,
                                                                 new string[]
                                                                     {
                                                                         title,
                                                                         Formatter.FormatInteger(unreadMessages,
                                                                                                 Formatter.CurrentCulture,
                                                                                                 true)
                                                                     });
        }

        private static bool IsInTodayRange(DateTime currentDate, DateTime publicationDate)
        {
            return (currentDate.Day == publicationDate.Day
                && currentDate.Month == publicationDate.Month
                && currentDate.Year == publicationDate.Year);
        }

        private static bool IsInLastSevenDaysRange(DateTime currentDate, DateTime publicationDate)
        {
            if (publicationDate > currentDate)
                return false;

            TimeSpan elapsedTime = currentDate - publicationDate;
            return (elapsedTime.Days < 7);
        }

        private static bool IsInOlderDateRange(DateTime currentDate, DateTime publicationDate)
        {
            if (publicationDate > currentDate)
                return false;

            TimeSpan elapsedTime = currentDate - publicationDate;
            return (elapsedTime.Days >= 7);
        }
    }
}
