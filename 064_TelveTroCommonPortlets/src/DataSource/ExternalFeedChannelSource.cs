/*
 * Decides whether an address points to an RSS, RDF or Atom feed and, if it does, turns it into a
 * FeedChannelModel merged with the stored copy of that channel. CheckAddress reads a local file in
 * one go, or starts an asynchronous HTTP request whose callbacks (RespCallback, then ReadCallBack
 * over and over) pull the body in 1024-byte chunks and decode it as UTF-8. The calling thread
 * blocks on the static allDone event until a callback sets it or the timeout passes. Create
 * rejects HTML or GIF content, picks a builder by the document's root element, merges the result
 * through DataSourceManager and removes duplicate items. Results are raised through
 * AddressChecked, and addresses that gave no feed join the static list that IsKnownNonFeedAddress
 * consults.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml;
using System.Xml.XPath;

using TelveTro.Common.Controls.Web;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Utilities;

using EWSoftware.PDI;

#endregion

namespace TelveTro.Common.Portlets.DataSource
{
    /// <summary>
    /// All instances share static state: the known non-feed list and the allDone event. A check on
    /// one instance resets and waits on the same event as a check on any other.
    /// </summary>
    [CLSCompliant(false)]
    public class ExternalFeedChannelSource
    {
        #region Static Constructor

        /// <summary>
        /// Seeds the non-feed list with the addresses held by WebBrowserPageAddresses, so
        /// IsKnownNonFeedAddress returns true for them before any check has run.
        /// </summary>
        static ExternalFeedChannelSource()
        {
            _knownNonFeedAddresses = new Collection<string>();
            // Starts unsignaled; CheckAddress also resets it before each HTTP request.
            ExternalFeedChannelSource.allDone = new ManualResetEvent(false);

            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.AdobeReader.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.Arne2.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.ContactSupportViaWeb.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.TelveTroHomePage.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.Enhancements.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.GoFileRoom.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.GoFileRoomInfo.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.PPC.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.PPCLogon.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.ProductSupportAndServices.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.Renewals.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.RIACheckpoint.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.RIACheckpointLogon.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.RiskManagementAssociation.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.SupportHours.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.SupportPhoneQueues.Address);
            _knownNonFeedAddresses.Add(WebBrowserPageAddresses.Instance.CyvaVio.Address);
        }

        #endregion

        #region Constants

        /// <summary>
        /// Number of bytes asked for by each BeginRead; RespCallback and ReadCallBack pass it
        /// together with RequestState.BufferRead, which has the same length.
        /// </summary>
        private const int BUFFER_SIZE = 1024;
        /// <summary>
        /// 60,000 ms, one minute. It is used as the thread-pool response timeout and for each of
        /// the two WaitOne calls in CheckAddress, so one HTTP check can block for about two
        /// minutes.
        /// </summary>
        private const int DefaultTimeout = 1000 * 60;

        #endregion

        #region Instance Requests State

        /// <summary>
        /// Carries everything one HTTP request needs from RespCallback into each successive
        /// ReadCallBack: the request, the response, its stream, the byte buffer and the text
        /// gathered so far.
        /// </summary>
        class RequestState
        {
            // This class stores the State of the request.
            private const int BUFFER_SIZE = 1024;

            public StringBuilder requestData;
            public byte[] BufferRead;
            public HttpWebRequest request;
            public HttpWebResponse response;
            public Stream streamResponse;
            /// <summary>
            /// A single Decoder is kept for the whole response because it holds partial state
            /// between calls. A multi-byte UTF-8 character split across two 1024-byte reads is
            /// still decoded correctly, which decoding each chunk separately would not manage. The
            /// body is always decoded as UTF-8, whatever charset the server declares.
            /// </summary>
            public Decoder decoder = Encoding.UTF8.GetDecoder();

            public RequestState()
            {
                BufferRead = new byte[BUFFER_SIZE];
                requestData = new StringBuilder("");
                request = null;
                streamResponse = null;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised with the checked address and the parsed channel. The channel is null when the
        /// content is not a recognized feed or the check failed. For HTTP addresses it is raised on
        /// a thread-pool callback thread; for files it is raised on the caller's thread.
        /// </summary>
        public event EventHandler<FeedChannelEventArgs> AddressChecked;

        #endregion

        #region IsKnownNonFeedAddress

        public bool IsKnownNonFeedAddress(string address)
        {
            // Any address beginning with "javascript", in any letter case, counts as a non-feed
            // without looking at the list.
            if (Regex.IsMatch(address, @"^(?i:javascript).*"))
            {
                return true;
            }

            // The address is normalized so the lookup uses the same absolute form that
            // CheckAddress passes to NotifyAddressChecked when it records a non-feed.
            Uri uri = Utilities.WebUtility.CreateAbsoluteUrlAddress(address);

            if (uri == null)
            {
                // When no absolute Uri can be built, the raw string is looked up instead.
                return _knownNonFeedAddresses.Contains(address);
            }

            return _knownNonFeedAddresses.Contains(uri.ToString());
        }

        #endregion

        #region CheckAddress

        /// <summary>
        /// Synchronous from the caller's side: it returns only after the event has been raised or
        /// the waits below have run out. If no absolute Uri can be built from the address, nothing
        /// happens and no event is raised.
        /// </summary>
        public void CheckAddress(string address)
        {
            try
            {
                Uri uri = Utilities.WebUtility.CreateAbsoluteUrlAddress(address);

                if (uri != null)
                {
                    string absoluteAddress = uri.ToString();

                    if (uri.IsFile)
                    {
                        // A missing file, or a path with no extension, is reported as a non-feed
                        // without being read.
                        if (!File.Exists(uri.LocalPath) || string.IsNullOrEmpty(Path.GetExtension(absoluteAddress)))
                        {
                            this.NotifyAddressChecked(absoluteAddress, null);
                        }
                        else
                        {
                            using (StreamReader reader = File.OpenText(uri.LocalPath))
                            {
                                // The whole file is read into memory. A null result from Create,
                                // or an exception from it, is reported as a non-feed: the null by
                                // the next line, the exception by the outer catch.
                                FeedChannelModel feedChannel = Create(reader.ReadToEnd(), absoluteAddress);
                                this.NotifyAddressChecked(absoluteAddress, feedChannel);
                            }
                        }
                    }
                    else
                    {
                        // WebRequest.Create returns an HttpWebRequest only for http and https
                        // addresses. For any other scheme the cast throws, and the catch below
                        // reports the address as a non-feed.
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(absoluteAddress);
                        {
                            RequestState requestState = new RequestState();
                            requestState.request = request;

                            // Reset before the request starts, so a Set left over from an earlier
                            // check cannot release the wait below early.
                            ExternalFeedChannelSource.allDone.Reset();

                            // If no response arrives within DefaultTimeout, TimeoutCallback aborts
                            // the request. EndGetResponse in RespCallback then throws, and
                            // RespCallback reports the failure and sets allDone. With
                            // executeOnlyOnce true, the wait is registered for a single signal.
                            ThreadPool.RegisterWaitForSingleObject(
                                request.BeginGetResponse(RespCallback, requestState).AsyncWaitHandle,
                                TimeoutCallback, request, DefaultTimeout, true);

                            // wait for call back to signal that we are done
                            if (!ExternalFeedChannelSource.allDone.WaitOne(DefaultTimeout))
                            {
                                // allDone is set only once the whole body has been read or an
                                // error has occurred, so a slow body can outlast the wait.
                                // Aborting makes the pending read fail, and the second wait gives
                                // ReadCallBack time to report the failure and set the event.
                                request.Abort();
                                ExternalFeedChannelSource.allDone.WaitOne(DefaultTimeout);
                            }

                            // The response is closed here, after the wait. ReadCallBack closes
                            // only the stream, at end of body.
                            if (requestState.response != null)
                            {
                                requestState.response.Close();
                            }
                        }
                    }
                }
            }
            catch
            {
                // Reports the address exactly as the caller passed it, not its absolute form,
                // because the failure may have happened before that form existed.
                this.NotifyAddressChecked(address, null);
            }
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Returns null for content that is not a feed. It throws when the content is not
        /// well-formed XML; its callers catch that and report the address as a non-feed.
        /// </summary>
        private static FeedChannelModel Create(string contents, string address)
        {
            try
            {
                // These three patterns recognize content that is an HTML page or a GIF image and
                // return null before any XML parse is tried.
                if (Regex.IsMatch(contents, @"^((<!--.*?-->)|\r|\n|\n\t)*(<!(?i:doctype)|<(?i:html))") ||
                    Regex.IsMatch(contents, @"^<?xml version=""1.0"" encoding=""UTF-8""?>*(<!(?i:doctype)|<(?i:html))") ||
                    Regex.IsMatch(contents, @"^GIF.*"))
                {
                    return null;
                }
            }
            finally
            {
                // Runs whether a pattern matched, none matched or a match threw.
                StringTools.ResetRegExCache();
            }

            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // With DTD parsing enabled, documents carrying a DOCTYPE parse instead of throwing.
            // The null resolver means no external DTD or entity is fetched during the parse.
            readerSettings.DtdProcessing = DtdProcessing.Parse;
            readerSettings.XmlResolver = null;

            XPathDocument document = new XPathDocument(XmlReader.Create(new StringReader(contents), readerSettings));
            XPathNavigator navigator = document.CreateNavigator();

            // All three managers are built on the navigator's own NameTable so their prefixes
            // resolve against the document's atomized names.
            XmlNamespaceManager rdfXmlNamespaceManager = CreateRdfXmlNamespaceManager(navigator.NameTable);
            XmlNamespaceManager atomXmlNamespaceManager = CreateAtomXmlNamespaceManager(navigator.NameTable);
            XmlNamespaceManager atom2005XmlNamespaceManager = CreateAtom2005XmlNamespaceManager(navigator.NameTable);

            FeedChannelModel newfeedChannel;

            // Root elements are tested in order: a plain rss root, then rdf:RDF, then an Atom feed
            // under the older namespace, then one under the 2005 namespace.
            if (navigator.SelectSingleNode("/rss") != null)
            {
                newfeedChannel = CreateRssFeedChannel(navigator, address);
            }
            else if (navigator.SelectSingleNode("/rdf:RDF", rdfXmlNamespaceManager) != null)
            {
                newfeedChannel = CreateRdfFeedChannel(navigator, address, rdfXmlNamespaceManager);
            }
            else if (navigator.SelectSingleNode("/atom:feed", atomXmlNamespaceManager) != null)
            {
                newfeedChannel = CreateAtomFeedChannel(navigator, address, atomXmlNamespaceManager);
            }
            else if (navigator.SelectSingleNode("/atom:feed", atom2005XmlNamespaceManager) != null)
            {
                newfeedChannel = CreateAtomFeedChannel(navigator, address, atom2005XmlNamespaceManager);
            }
            else
            {
                // Any other root element means the content is not a feed, and the caller reports
                // null.
                return null;
            }

            // A probe carrying only the address. LoadByUrl fills it in when a stored channel
            // exists; a FeedChannelKey still 0 afterwards is treated as "not stored yet".
            FeedChannelModel fed = new FeedChannelModel();
            fed.Url = address;

            DataSourceManager.Instance.LoadByUrl(fed);

            FeedChannelModel returnFeedChannel;

            if (fed.FeedChannelKey == 0)
            {
                // For a new channel, items without their own date take the channel's
                // PublicationDate, which LoadFeedChannel set to the time of this fetch.
                foreach (FeedChannelItemModel feedChannelItem in newfeedChannel.FeedChannelItems)
                {
                    if (!feedChannelItem.OriginalPublicationDate.HasValue)
                    {
                        feedChannelItem.OriginalPublicationDate = newfeedChannel.PublicationDate;
                    }
                }

                DataSourceManager.Instance.AddByUrl(newfeedChannel);
                returnFeedChannel = newfeedChannel;
            }
            else
            {
                // For an existing channel, only these four fields are overwritten from the fresh
                // parse. ItemsToKeep and the stored items are kept as they were.
                fed.Title = newfeedChannel.Title;
                fed.Link = newfeedChannel.Link;
                fed.MinutesToLive = newfeedChannel.MinutesToLive;
                fed.PublicationDate = newfeedChannel.PublicationDate;

                foreach (FeedChannelItemModel feedChannelItem in newfeedChannel.FeedChannelItems)
                {
                    bool itemAlreadyExists = false;

                    foreach (FeedChannelItemModel item in fed.FeedChannelItems)
                    {
                        // Items match on exact title and URL.
                        if (feedChannelItem.Title == item.Title && feedChannelItem.Url == item.Url)
                        {
                            // An incoming item with no date matches any stored item that has the
                            // same title and URL.
                            if (!feedChannelItem.OriginalPublicationDate.HasValue)
                            {
                                itemAlreadyExists = true;
                                break;
                            }

                            // A dated incoming item must also carry the same date. For example, a
                            // stored item "A" at U dated d1 and an incoming "A" at U dated d2 do
                            // not match, so the incoming one is added as a new item.
                            if (item.OriginalPublicationDate == feedChannelItem.OriginalPublicationDate)
                            {
                                itemAlreadyExists = true;
                                break;
                            }
                        }
                    }

                    if (!itemAlreadyExists)
                    {
                        // A new undated item takes the fetch time, the same as for a new channel.
                        if (!feedChannelItem.OriginalPublicationDate.HasValue)
                        {
                            feedChannelItem.OriginalPublicationDate = newfeedChannel.PublicationDate;
                        }

                        fed.FeedChannelItems.Add(feedChannelItem);
                    }
                }

                DataSourceManager.Instance.Update(fed);
                returnFeedChannel = fed;
            }

            // Duplicate pass: an item is dropped when another item has the same title, URL and
            // date and a larger FeedChannelItemKey, so only the largest key in each group
            // survives. For example, identical items with keys 3 and 7 leave only 7. Items with
            // equal keys never remove each other, because the comparison is strict.
            List<FeedChannelItemModel> validFeedChannelItems = new List<FeedChannelItemModel>();
            Collection<FeedChannelItemModel> invalidFeedChannelItems = new Collection<FeedChannelItemModel>();

            foreach (FeedChannelItemModel feedChannelItem in returnFeedChannel.FeedChannelItems)
            {
                bool itemIsNotValid = false;

                foreach (FeedChannelItemModel item in returnFeedChannel.FeedChannelItems)
                {
                    if (feedChannelItem.FeedChannelItemKey < item.FeedChannelItemKey &&
                        feedChannelItem.Title == item.Title &&
                        feedChannelItem.Url == item.Url &&
                        feedChannelItem.OriginalPublicationDate == item.OriginalPublicationDate)
                    {
                        itemIsNotValid = true;
                        invalidFeedChannelItems.Add(feedChannelItem);
                        break;
                    }
                }

                if (!itemIsNotValid)
                {
                    validFeedChannelItems.Add(feedChannelItem);
                }
            }

            // The channel's list is replaced with the survivors. Storage is asked to remove items
            // only when duplicates were actually found.
            returnFeedChannel.FeedChannelItems.Clear();
            returnFeedChannel.FeedChannelItems.AddRange(validFeedChannelItems);

            if (invalidFeedChannelItems.Count > 0)
            {
                DataSourceManager.Instance.Remove(returnFeedChannel.FeedChannelKey, invalidFeedChannelItems);
            }

            return returnFeedChannel;
        }

        /// <summary>
        /// A null channel adds the address to the shared non-feed list once, so later
        /// IsKnownNonFeedAddress calls for that exact string return true.
        /// </summary>
        private void NotifyAddressChecked(string address, FeedChannelModel feedChannel)
        {
            if (feedChannel == null && !_knownNonFeedAddresses.Contains(address))
            {
                _knownNonFeedAddresses.Add(address);
            }

            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            EventHandler<FeedChannelEventArgs> handler = AddressChecked;
            if (handler != null)
            {
                handler(this, new FeedChannelEventArgs(address, feedChannel));
            }
        }

        #region CreateXmlNamespaceManager

        /// <summary>
        /// Prefixes for RSS 1.0 (RDF) documents. Channel and item elements are in the rss
        /// namespace, the root is in rdf, and dates come from Dublin Core dc:date.
        /// </summary>
        private static XmlNamespaceManager CreateRdfXmlNamespaceManager(XmlNameTable nameTable)
        {
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(nameTable);
            xmlNamespaceManager.AddNamespace(@"rss", @"http://purl.org/rss/1.0/");
            xmlNamespaceManager.AddNamespace(@"rdf", @"http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            xmlNamespaceManager.AddNamespace(@"dc", @"http://purl.org/dc/elements/1.1/");
            xmlNamespaceManager.AddNamespace(@"content", @"http://purl.org/rss/1.0/modules/content/");

            return xmlNamespaceManager;
        }

        /// <summary>
        /// Used only for RSS 2.0 items, to reach content:encoded when an item has no description.
        /// </summary>
        private static XmlNamespaceManager CreateContentXmlNamespaceManager(XmlNameTable nameTable)
        {
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(nameTable);
            xmlNamespaceManager.AddNamespace(@"content", @"http://purl.org/rss/1.0/modules/content/");

            return xmlNamespaceManager;
        }

        /// <summary>
        /// Older Atom namespace bound to the prefix "atom". Create tries it before the 2005
        /// namespace.
        /// </summary>
        private static XmlNamespaceManager CreateAtomXmlNamespaceManager(XmlNameTable nameTable)
        {
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(nameTable);
            xmlNamespaceManager.AddNamespace(@"atom", @"http://purl.org/atom/ns#");
            xmlNamespaceManager.AddNamespace(@"dc", @"http://purl.org/dc/elements/1.1/");

            return xmlNamespaceManager;
        }

        /// <summary>
        /// Binds the same "atom" prefix to the 2005 namespace, so the same Atom XPath expressions
        /// and builders serve both versions.
        /// </summary>
        private static XmlNamespaceManager CreateAtom2005XmlNamespaceManager(XmlNameTable nameTable)
        {
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(nameTable);
            xmlNamespaceManager.AddNamespace(@"atom", @"http://www.w3.org/2005/Atom");
            xmlNamespaceManager.AddNamespace(@"dc", @"http://purl.org/dc/elements/1.1/");

            return xmlNamespaceManager;
        }

        #endregion

        #region CreateFeedChannel

        /// <summary>
        /// The title is HTML-decoded, while the address and link are URL-decoded, so "%20" in
        /// either becomes a space. PublicationDate is always the fetch time, never a date read from
        /// the feed. MinutesToLive 5 and ItemsToKeep 200 are fixed values for every format.
        /// </summary>
        private static void LoadFeedChannel(FeedChannelModel feedChannel, string address, XPathNavigator title, XPathNavigator link)
        {
            if (title != null)
            {
                feedChannel.Title = HttpUtility.HtmlDecode(title.Value);
            }

            feedChannel.Url = HttpUtility.UrlDecode(address);

            if (link != null)
            {
                feedChannel.Link = HttpUtility.UrlDecode(link.Value);
            }

            feedChannel.PublicationDate = DateTime.Now;
            feedChannel.MinutesToLive = 5;
            feedChannel.ItemsToKeep = 200;
        }

        #endregion

        #region CreateFeedChannelItem

        private static void LoadFeedChannelItem(FeedChannelItemModel feedChannelItem, XPathNavigator title, string url, XPathNavigator content, XPathNavigator originalPublicationDate)
        {
            // Every parsed item gets a new Guid, so the same entry parsed twice carries different
            // Guids. Create matches items on title, URL and date instead.
            feedChannelItem.Guid = Guid.NewGuid();

            if (title != null)
            {
                feedChannelItem.Title = HttpUtility.HtmlDecode(title.Value);
            }

            feedChannelItem.Url = HttpUtility.UrlDecode(url);

            if (content != null)
            {
                feedChannelItem.Content = HttpUtility.HtmlDecode(content.Value);
            }

            // An unparsable date text gives null here; Create later replaces that null with the
            // fetch time.
            if (originalPublicationDate != null && originalPublicationDate.Value != null)
            {
                feedChannelItem.OriginalPublicationDate = ConvertToNullableDateTime(originalPublicationDate.Value);
            }
        }

        #endregion

        #region CreateEnclosure

        private static FeedChannelItemEnclosureModel CreateEnclosure(string title, string address, FeedEnclosureType feedEnclosureType)
        {
            FeedChannelItemEnclosureModel feedChannelItemEnclosure = new FeedChannelItemEnclosureModel();

            address = HttpUtility.UrlDecode(address);
            feedChannelItemEnclosure.Url = address;

            // The enclosure title is built by WebUtility.EnclosureTitle from the given title, the
            // decoded address and the type. RSS and RDF callers pass an empty title.
            feedChannelItemEnclosure.Title = Utilities.WebUtility.EnclosureTitle(title, address, feedEnclosureType);

            feedChannelItemEnclosure.Type = feedEnclosureType;

            return feedChannelItemEnclosure;
        }

        /// <summary>
        /// Matches the MIME type by prefix, ignoring case. For example, "audio/mpeg" gives Audio
        /// and "application/pdf" falls through to Enclosure. A missing type attribute comes back
        /// from GetAttribute as an empty string and also gives Enclosure.
        /// </summary>
        private static FeedEnclosureType GetFeedEnclosureType(string enclosureType)
        {
            if (enclosureType.StartsWith("audio", StringComparison.OrdinalIgnoreCase))
            {
                return FeedEnclosureType.Audio;
            }

            if (enclosureType.StartsWith("video", StringComparison.OrdinalIgnoreCase))
            {
                return FeedEnclosureType.Video;
            }

            if (enclosureType.StartsWith("image", StringComparison.OrdinalIgnoreCase))
            {
                return FeedEnclosureType.Image;
            }

            return FeedEnclosureType.Enclosure;
        }

        #endregion

        #region RSS Feed Channel

        private static FeedChannelModel CreateRssFeedChannel(XPathNavigator navigator, string address)
        {
            FeedChannelModel feedChannel = new FeedChannelModel();

            // Paths are relative to the document root and carry no namespace, matching RSS 2.0
            // elements, which have none.
            LoadFeedChannel(feedChannel, address, navigator.SelectSingleNode(@"rss/channel/title"), navigator.SelectSingleNode(@"rss/channel/link"));

            XPathNodeIterator feedChannelItems = navigator.Select(@"rss/channel/item");

            while (feedChannelItems.MoveNext())
            {
                feedChannel.FeedChannelItems.Add(CreateRssFeedChannelItem(feedChannelItems.Current));
            }

            return feedChannel;
        }

        private static FeedChannelItemModel CreateRssFeedChannelItem(XPathNavigator navigator)
        {
            string url = string.Empty;

            XPathNavigator linkNavigator = navigator.SelectSingleNode(@"link");

            if (linkNavigator != null)
            {
                url = linkNavigator.Value;
            }

            FeedChannelItemModel feedChannelItem = new FeedChannelItemModel();

            XPathNavigator contentNavigator;

            // description is preferred; content:encoded is read only when an item has no
            // description.
            if (navigator.SelectSingleNode(@"description") == null)
            {
                contentNavigator = navigator.SelectSingleNode(@"content:encoded", CreateContentXmlNamespaceManager(navigator.NameTable));
            }
            else
            {
                contentNavigator = navigator.SelectSingleNode(@"description");
            }

            LoadFeedChannelItem(feedChannelItem, navigator.SelectSingleNode(@"title"), url, contentNavigator, navigator.SelectSingleNode(@"pubDate"));

            // An item's comments link is stored as an enclosure of type Comments.
            XPathNavigator tempNavigator = navigator.SelectSingleNode(@"comments");

            if (tempNavigator != null)
            {
                feedChannelItem.Enclosures.Add(CreateEnclosure(string.Empty, tempNavigator.Value, FeedEnclosureType.Comments));
            }

            // Only the first enclosure element of an item is taken.
            tempNavigator = navigator.SelectSingleNode(@"enclosure");

            if (tempNavigator != null)
            {
                string enclosureUrl = tempNavigator.GetAttribute("url", tempNavigator.NamespaceURI);
                string enclosureType = tempNavigator.GetAttribute("type", tempNavigator.NamespaceURI);

                feedChannelItem.Enclosures.Add(CreateEnclosure(string.Empty, enclosureUrl, GetFeedEnclosureType(enclosureType)));
            }

            return feedChannelItem;
        }

        #endregion

        #region RDF Feed Channel

        private static FeedChannelModel CreateRdfFeedChannel(XPathNavigator navigator, string address, XmlNamespaceManager rdfXmlNamespaceManager)
        {
            FeedChannelModel feedChannel = new FeedChannelModel();

            // In RSS 1.0 the items are siblings of the channel under rdf:RDF, not children of it,
            // hence the separate item path below.
            LoadFeedChannel(feedChannel, address, navigator.SelectSingleNode(@"/rdf:RDF/rss:channel/rss:title", rdfXmlNamespaceManager), navigator.SelectSingleNode(@"/rdf:RDF/rss:channel/rss:link", rdfXmlNamespaceManager));

            XPathNodeIterator feedChannelItems = navigator.Select(@"/rdf:RDF/rss:item", rdfXmlNamespaceManager);

            while (feedChannelItems.MoveNext())
            {
                feedChannel.FeedChannelItems.Add(CreateRdfFeedChannelItem(feedChannelItems.Current, rdfXmlNamespaceManager));
            }

            return feedChannel;
        }

        private static FeedChannelItemModel CreateRdfFeedChannelItem(XPathNavigator navigator, XmlNamespaceManager rdfXmlNamespaceManager)
        {
            string url = string.Empty;

            XPathNavigator linkNavigator = navigator.SelectSingleNode(@"rss:link", rdfXmlNamespaceManager);

            if (linkNavigator != null)
            {
                url = linkNavigator.Value;
            }

            FeedChannelItemModel feedChannelItem = new FeedChannelItemModel();

            // RDF items take their date from dc:date instead of pubDate.
            LoadFeedChannelItem(feedChannelItem, navigator.SelectSingleNode(@"rss:title", rdfXmlNamespaceManager), url, navigator.SelectSingleNode(@"rss:description", rdfXmlNamespaceManager), navigator.SelectSingleNode(@"dc:date", rdfXmlNamespaceManager));
            
            XPathNavigator tempNavigator = navigator.SelectSingleNode(@"rss:comments", rdfXmlNamespaceManager);

            if (tempNavigator != null)
            {
                feedChannelItem.Enclosures.Add(CreateEnclosure(string.Empty, tempNavigator.Value, FeedEnclosureType.Comments));
            }

            tempNavigator = navigator.SelectSingleNode(@"rss:enclosure", rdfXmlNamespaceManager);
            if (tempNavigator != null)
            {
                string enclosureUrl = tempNavigator.GetAttribute("url", tempNavigator.NamespaceURI);
                string enclosureType = tempNavigator.GetAttribute("type", tempNavigator.NamespaceURI);

                feedChannelItem.Enclosures.Add(CreateEnclosure(string.Empty, enclosureUrl, GetFeedEnclosureType(enclosureType)));
            }

            return feedChannelItem;
        }

        #endregion

        #region ATOM Feed Channel

        private static FeedChannelModel CreateAtomFeedChannel(XPathNavigator navigator, string address, XmlNamespaceManager atomXmlNamespaceManager)
        {
            XPathNavigator linkNavigator = null;
            // The first link element of the feed becomes the channel link, whatever its rel value.
            XPathNodeIterator linkNodes = navigator.Select(@"atom:feed/atom:link", atomXmlNamespaceManager);

            if (linkNodes.MoveNext())
            {
                linkNavigator = linkNodes.Current;
            }

            FeedChannelModel feedChannel = new FeedChannelModel();

            LoadFeedChannel(feedChannel, address, navigator.SelectSingleNode(@"atom:feed/atom:title", atomXmlNamespaceManager), linkNavigator);

            XPathNodeIterator feedChannelItems = navigator.Select(@"atom:feed/atom:entry", atomXmlNamespaceManager);

            while (feedChannelItems.MoveNext())
            {
                feedChannel.FeedChannelItems.Add(CreateAtomFeedChannelItem(feedChannelItems.Current, atomXmlNamespaceManager));
            }

            return feedChannel;
        }

        private static FeedChannelItemModel CreateAtomFeedChannelItem(XPathNavigator navigator, XmlNamespaceManager atomXmlNamespaceManager)
        {
            FeedChannelItemModel feedChannelItem = new FeedChannelItemModel();
            string url = string.Empty;

            XPathNodeIterator linkNodes = navigator.Select(@"atom:link", atomXmlNamespaceManager);

            while (linkNodes.MoveNext())
            {
                // Attributes are read with an empty namespace URI because Atom link attributes are
                // unqualified.
                string rel = linkNodes.Current.GetAttribute(@"rel", string.Empty);
                string linkTitle = linkNodes.Current.GetAttribute(@"title", string.Empty);
                string linkUrl = linkNodes.Current.GetAttribute(@"href", string.Empty);
                string type = linkNodes.Current.GetAttribute(@"type", string.Empty);

                // Only a rel of exactly "alternate" sets the item URL, and the last such link
                // wins. Every other link, including one with no rel attribute, becomes an
                // enclosure.
                if (rel == @"alternate")
                {
                    url = linkUrl;
                }
                else
                {
                    feedChannelItem.Enclosures.Add(CreateEnclosure(linkTitle, linkUrl, GetFeedEnclosureType(type)));
                }
            }

            // summary is preferred; content is used only when an entry has no summary.
            XPathNavigator contentNavigator = navigator.SelectSingleNode(@"atom:summary", atomXmlNamespaceManager);

            if (contentNavigator == null)
            {
                contentNavigator = navigator.SelectSingleNode(@"atom:content", atomXmlNamespaceManager);
            }

            // The entry's updated element supplies its date.
            LoadFeedChannelItem(feedChannelItem, navigator.SelectSingleNode(@"atom:title", atomXmlNamespaceManager), url, contentNavigator, navigator.SelectSingleNode("atom:updated", atomXmlNamespaceManager));

            return feedChannelItem;
        }

        #endregion

        #endregion

        #region ConvertToNullableDateTime

        /// <summary>
        /// Tries parsers in turn until one succeeds: a culture-aware DateTime.TryParse, then
        /// W3CDateTime, then DateUtils' ISO 8601 parser, then a last TryParse on trimmed text. Only
        /// a FormatException from the second step and an ArgumentException from the third lead on
        /// to the next attempt. Any other exception leaves the method and is handled by the
        /// caller's catch.
        /// </summary>
        private static DateTime? ConvertToNullableDateTime(string input)
        {
            DateTime parsed;

            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            if (DateTime.TryParse(input, Formatter.CurrentCulture, DateTimeStyles.None, out parsed))
            {
                return parsed;
            }

            try
            {
                parsed = W3CDateTime.Parse(input).DateTime;
                return parsed;
            }
            catch (FormatException)
            {
                try
                {
                    parsed = DateUtils.FromISO8601String(input, true);
                    return parsed;
                }
                catch (ArgumentException)
                {
                    // Strips any trailing run of 'E' and 'T' characters, then whitespace. For
                    // example, "...12:00 ET" becomes "...12:00", which TryParse may then accept.
                    input = input.TrimEnd('E', 'T').Trim();

                    if (DateTime.TryParse(input, Formatter.CurrentCulture, DateTimeStyles.None, out parsed))
                    {
                        return parsed;
                    }
                }
            }

            return null;
        }

        #endregion

        #region HttpWebRequest

        /// <summary>
        /// timedOut is false when the response arrived first, and then nothing happens. On timeout
        /// the abort makes the pending EndGetResponse throw inside RespCallback.
        /// </summary>
        private static void TimeoutCallback(object state, bool timedOut)
        {
            if (timedOut)
            {
                HttpWebRequest request = state as HttpWebRequest;
                
                if (request != null)
                {
                    request.Abort();
                }
            }
        }

        /// <summary>
        /// On success it only starts the first read; allDone is left for ReadCallBack to set at end
        /// of body. On any failure it reports the request's address as a non-feed and sets allDone
        /// itself, so CheckAddress stops waiting.
        /// </summary>
        private void RespCallback(IAsyncResult asynchronousResult)
        {
            RequestState requestState = null;

            try
            {
                requestState = (RequestState)asynchronousResult.AsyncState;

                HttpWebRequest webRequest = requestState.request;

                requestState.response = (HttpWebResponse)webRequest.EndGetResponse(asynchronousResult);

                Stream responseStream = requestState.response.GetResponseStream();

                requestState.streamResponse = responseStream;

                responseStream.BeginRead(requestState.BufferRead, 0, BUFFER_SIZE, ReadCallBack, requestState);
            }
            catch
            {
                if (requestState != null)
                {
                    // If the state cast itself failed, requestState is null and no event is
                    // raised, but allDone is still set below.
                    this.NotifyAddressChecked(requestState.request.RequestUri.ToString(), null);
                }

                ExternalFeedChannelSource.allDone.Set();
            }
        }

        /// <summary>
        /// Each call handles one completed read. It appends the decoded chunk and starts the next
        /// read, and so chains itself until the stream returns 0 bytes or throws.
        /// </summary>
        private void ReadCallBack(IAsyncResult asyncResult)
        {
            RequestState requestState = null;

            try
            {
                requestState = (RequestState)asyncResult.AsyncState;
                Stream responseStream = requestState.streamResponse;

                int bytesRead = responseStream.EndRead(asyncResult);

                if (bytesRead > 0)
                {
                    char[] chars = new char[requestState.decoder.GetCharCount(requestState.BufferRead, 0, bytesRead)];
                    int charCount = requestState.decoder.GetChars(requestState.BufferRead, 0, bytesRead, chars, 0);
                    requestState.requestData.Append(chars, 0, charCount);
                    // Returns without setting allDone, because the body is not complete yet.
                    responseStream.BeginRead(requestState.BufferRead, 0, BUFFER_SIZE, ReadCallBack, requestState);
                    return;
                }
                else
                {
                    // A body of zero or one characters raises no event at all. allDone is still
                    // set below, so CheckAddress returns without AddressChecked having fired.
                    if (requestState.requestData.Length > 1)
                    {
                        string absoluteAddress = requestState.request.RequestUri.ToString();
                        FeedChannelModel feedChannel = Create(requestState.requestData.ToString(), absoluteAddress);

                        this.NotifyAddressChecked(absoluteAddress, feedChannel);
                    }

                    responseStream.Close();
                }
            }
            catch
            {
                // The address stays null when the state could not be recovered, and the event is
                // then raised with a null address.
                string address = null;

                if (requestState != null)
                {
                    address = requestState.request.RequestUri.ToString();
                }

                this.NotifyAddressChecked(address, null);
            }

            // Reached after end of body or an error, never after a chunk that started another
            // read; this is what releases the wait in CheckAddress.
            ExternalFeedChannelSource.allDone.Set();
        }

        #endregion

        // Static data
        private static Collection<string> _knownNonFeedAddresses;
        /// <summary>
        /// Public and static: every instance, and any outside code, share this one event, so only
        /// one HTTP check at a time can use it without interference.
        /// </summary>
        public static ManualResetEvent allDone;
    }
}
