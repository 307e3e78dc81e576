/*
 * Hosts the browser ActiveX control and sends navigations through two address checks: a frame
 * check, used only when frames are switched off, and a feed channel check.
 * ExternalFeedChannelSource and FrameDocumentSource report results through AddressChecked. Those
 * handlers either replace the document with generated HTML (a feed template or a
 * frames-not-supported page) or navigate to the address. DocumentCompleted fills the generated
 * HTML, and DocumentTitleChanged feeds the control's own back and forward stacks, which stand in
 * for the browser's history. A COM event sink cancels addresses that still need checking and opens
 * popups in a separate form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

using TelveTro.Common.Log;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Controls.Web;
using TelveTro.Common.Portlets.Properties;

namespace TelveTro.Common.Portlets.Presentation
{
	[DefaultEvent("WebPageChanged")]
	internal class InternalWebBrowserControl : WebBrowser
	{
        #region Constructors

        public InternalWebBrowserControl()
        {
            // Script error dialogs are suppressed at the control level; DocumentWindow_Error also
            // marks window errors handled for each loaded document.
            this.ScriptErrorsSuppressed = true;
            this.ResizeRedraw = true;

            this.Navigating += InternalWebBrowserControl_Navigating;
            this.Navigated += InternalWebBrowserControl_Navigated;
            this.DocumentCompleted += InternalWebBrowserControl_DocumentCompleted;
            this.Resize += this.InternalWebBrowserControl_Resize;
            this.DocumentTitleChanged += InternalWebBrowserControl_DocumentTitleChanged;

            // These two handlers finally load a page after Navigate or BeforeNavigate2 starts a
            // check, so Dispose unsubscribes them.
            this._externalFeedChannelSource.AddressChecked += _externalFeedChannelSource_AddressChecked;
            this._frameDocumentSource.AddressChecked += _frameDocumentSource_AddressChecked;            
        }

        #endregion
        #region Properties

        public bool EnableAnchorWithCustomFormatFileClickEvent
        {
            get { return this._enableAnchorWithCustomFormatFileClickEvent; }
            set { this._enableAnchorWithCustomFormatFileClickEvent = value; }
        }

        public bool SuppressDownloadWhenAnchorClicked
        {
            get { return this._suppressDownloadWhenAnchorClicked; }
            set { this._suppressDownloadWhenAnchorClicked = value; }
        }

        /// <summary>
        /// A feed page shows the channel's title rather than the template document's title. Reading
        /// the base title of a cross-domain document throws UnauthorizedAccessException, which
        /// yields an empty string here.
        /// </summary>
        public string DocumentTitle
        {
            get
            {
                if (_feedChannel != null)
                {
                    return _feedChannel.Title;
                }

                try
                {
                    return base.DocumentTitle;
                }
                catch (UnauthorizedAccessException)
                {
                    return string.Empty;
                }
            }
        }
        
        /// <summary>
        /// Precedence is the frames-not-supported address, then the feed channel's URL, then the
        /// browser's own URL. History and title tracking read this property, so they record the
        /// logical address rather than the generated content.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new Uri Url
        {
            get 
            {
                if (_framesNotSupportedUrl != null)
                {
                    return _framesNotSupportedUrl;
                }

                if (_feedChannel != null && !string.IsNullOrEmpty(_feedChannel.Url))
                {
                    return new Uri(_feedChannel.Url);
                }

                return base.Url;
            }
        }

        public WebBrowserPageType PageType
        {
            get 
            {
                if (_feedChannel != null)
                {
                    return WebBrowserPageType.FeedChannel;
                }

                return WebBrowserPageType.WebPage;
            }
        }

        /// <summary>
        /// Both values come from the stacks filled by DocumentTitleChanged and GoBack, not from the
        /// browser's native history.
        /// </summary>
        public new bool CanGoBack
        {
            get { return _backHistory.Count > 0; }
        }

        public new bool CanGoForward
        {
            get { return _forwardHistory.Count > 0; }
        }

        [Category("Behavior"),
        Description("Indicates whether frames are supported for display."),
        DefaultValue(true)]
        public bool FramesSupported
        {
            get { return _framesSupported; }
            set { _framesSupported = value; }
        }

        public FeedChannelModel FeedChannel
        {
            get { return _feedChannel; }
        }

        [Category("Behavior"),
        Description("Indicates whether changes to read feed channel items should be persisted."),
        DefaultValue(true)]
        public bool PersistReadFeedChannelItems
        {
            get { return _persistReadFeedChannelItems; }
            set { _persistReadFeedChannelItems = value; }
        }

        public Size? PopupWindowSize { get; set; }

        [Browsable(false)]
        public object ComApplication
        {
            get { return _application; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// The call is ignored while a document is still loading. Otherwise it stores the channel
        /// and loads the feed template with the current stylesheet; DocumentCompleted renders the
        /// items because _feedChannel is set.
        /// </summary>
        public void Navigate(FeedChannelModel feedChannel)
        {
            if (this.ReadyState != System.Windows.Forms.WebBrowserReadyState.Loading)
            {
                _feedChannel = feedChannel;
                this.DocumentText = StringFormatter.Format(Resources.FeedChannelHtml, FeedChannelStyleSource.Instance.FeedChannelStyleSheet);
            }
        }

        /// <summary>
        /// An empty address only clears the generated-page state and does not navigate. An address
        /// already known not to be a feed loads directly. Any other address goes to the feed check,
        /// whose AddressChecked handler either shows the channel or calls back into this method.
        /// </summary>
        public new void Navigate(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                _framesNotSupportedUrl = null;
                _feedChannel = null;
                return; 
            }

            if (_externalFeedChannelSource.IsKnownNonFeedAddress(address))
            {
                _feedChannel = null;

                if (!this.IsDisposed)
                {
                    base.Navigate(address);
                }
                return;
            }

            _externalFeedChannelSource.CheckAddress(address);
        }

        /// <summary>
        /// Example: the back stack holds "a" and the current Url is "b". GoBack pops "a", pushes
        /// "b" onto the forward stack and sets _lastPage to address "a" with an empty title. When
        /// the title for "a" arrives, the address matches and only the title differs, so
        /// DocumentTitleChanged just renames _lastPage and does not push "a" again.
        /// </summary>
        public new bool GoBack()
        {
            if (this.CanGoBack)
            {
                string address = _backHistory.Pop();
                NotifyCanGoBackChanged();

                // A blank page is never recorded as a forward target.
                if (this.Url != null && this.Url.ToString() != "about:blank")
                {
                    _forwardHistory.Push(this.Url.ToString());
                    NotifyCanGoForwardChanged();
                }

                _lastPage = new WebBrowserPage(string.Empty, address, this.PageType);
                Navigate(address);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The back entry for the page being left is not pushed here; DocumentTitleChanged adds it
        /// once the new page reports a different title and address.
        /// </summary>
        public new bool GoForward()
        {
            if (this.CanGoForward)
            {
                string address = _forwardHistory.Pop();
                NotifyCanGoForwardChanged();
                Navigate(address);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both notifications fire even when the stacks were already empty.
        /// </summary>
        public void ClearHistory()
        {
            _backHistory.Clear();
            NotifyCanGoBackChanged();
            _forwardHistory.Clear();
            NotifyCanGoForwardChanged();
        }

        /// <summary>
        /// This method and SetAllFeedChannelItemsRead do nothing until DocumentCompleted has built
        /// a FeedChannelDisplay for a feed page.
        /// </summary>
        public void ChangeFeedChannelTitle(string title)
        {
            if (_feedChannelDisplay != null)
            {
                _feedChannelDisplay.ChangeTitle(title);
            }
        }

        public void SetAllFeedChannelItemsRead()
        {
            if (_feedChannelDisplay != null)
            {
                _feedChannelDisplay.SetAllFeedChannelItemsRead();
            }
        }
        #endregion
        #region Event Handlers

        #region Disposal

        /// <summary>
        /// The _disposed flag makes a second call a no-op. The event handlers below also check it,
        /// so they return early once disposal has begun.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Detaching from the current document and from both address sources keeps late
                // clicks and check results away from a disposed control.
                if (this.Document != null)
                {
                    this.Document.Click -= DocumentClick;
                }

                if (_externalFeedChannelSource != null)
                {
                    _externalFeedChannelSource.AddressChecked -= _externalFeedChannelSource_AddressChecked;
                }

                if (_frameDocumentSource != null)
                {
                    _frameDocumentSource.AddressChecked -= _frameDocumentSource_AddressChecked;
                }
            }
            _disposed = true;

            base.Dispose(disposing);
        }
       
        #endregion

        #region ActiveX event sink

        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void CreateSink()
        {
            // Call base class first to initialize the _axIWebBrowser2 variable
            base.CreateSink();

            // Connect this class to the Connection Point Container
            _events = new InternalWebBrowserExtendedEvents(this);
            // The cookie connects the InternalWebBrowserExtendedEvents sink to the ActiveX
            // instance's IDWebBrowserEvents2 connection point, which supplies BeforeNavigate2 and
            // NewWindow3. ActiveXInstance exists only after base.CreateSink has run.
            _cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, _events, typeof(IDWebBrowserEvents2));
        }

        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void DetachSink()
        {
            // Detach this class from the Connection Point Container
            if (_cookie != null)
            {
                // The connection is released here, before base.DetachSink runs, while the ActiveX
                // instance is still attached.
                _cookie.Disconnect();
                _cookie = null;
            }

            // Let the base class release the _axIWebBrowser2 variable
            base.DetachSink();
        }
        
        protected override void AttachInterfaces(object nativeActiveXObject)
        {
            // The raw ActiveX object is exposed as ComApplication. NewWindow3 reads this property
            // from another instance to use it as a popup target.
            _application = nativeActiveXObject;
            base.AttachInterfaces(nativeActiveXObject);
        }

        protected override void DetachInterfaces()
        {
            _application = null;
            base.DetachInterfaces();
        }
        #endregion
        #region Intercept WM_PARENTNOTIFY
        [PermissionSet(SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            const int WM_PARENTNOTIFY = 528;
            const int WM_DESTROY = 2;

            if (m.Msg == WM_PARENTNOTIFY)
            {
                // LOWORD of WPARAM
                if ((m.WParam.ToInt32() & 0xffff) == WM_DESTROY)
                {
                    OnQuit();
                }
            }

            base.WndProc(ref m);
        }

        protected void OnQuit()
        {
            if (Quit != null)
            {
                Quit(this, EventArgs.Empty);
            }
        }

        public event EventHandler Quit;
        #endregion

        /// <summary>
        /// When Return counts as an input key, Enter reaches the page instead of being handled as a
        /// dialog key by the containing form.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if (keyData == Keys.Return)
            {
                return true;
            }
            return base.IsInputKey(keyData);
        }
        #endregion

        [Category("Action"),
        Description("Occurs when an anchor tag is clicked and the value in href is the path to the file with the extension .zip and the file path contains the 'http' uri scheme.")]
        public event EventHandler<AnchorElementWithCustomFormatFileEventArgs> AnchorWithCustomFormatFileClick;

        [Category("Action"),
        Description("Occurs after the web page is changed.")]
        public event EventHandler WebPageChanged;

        [Category("Action"),
        Description("Occurs when the mouse moves over an image.")]
        public event EventHandler ImageMouseOver;

        [Category("Action"),
        Description("Occurs when an image is clicked.")]
        public event EventHandler<HtmlElementEventArgs> ImageClick;

        [Category("Action"),
        Description("Occurs when the CanGoBack property value changes.")]
        public event EventHandler CanGoBackChanged;

        [Category("Action"),
        Description("Occurs when the CanGoForward property value changes.")]
        public event EventHandler CanGoForwardChanged;

        #region Navigation events

        private void NotifyCanGoBackChanged()
        {
            // Copying the delegate to a local before the null check avoids a null call if the last
            // handler is removed between the check and the call.
            EventHandler handler = this.CanGoBackChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void NotifyCanGoForwardChanged()
        {
            EventHandler handler = this.CanGoForwardChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Setting the flag records that the error hook is attached for this load. BeforeNavigate2
        /// clears the flag, so the window error handler is added here or in Navigated, not in both.
        /// </summary>
        private void InternalWebBrowserControl_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                if ((this.Document != null) && (this.Document.Window != null))
                {
                    _handledDocumentLoading = true;
                    this.Document.Window.Error += DocumentWindow_Error;
                }
            }
            catch(UnauthorizedAccessException) {} // unreadable document properties from feed channel cross-domain link       
        }
        
        /// <summary>
        /// The new document gets hover tracking and, if Navigating could not add it, the script
        /// error hook. Local file pages raise WebPageChanged here; other pages raise it at the end
        /// of DocumentCompleted.
        /// </summary>
        private void InternalWebBrowserControl_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                if (Document != null)
                {
                    Document.MouseOver += Document_MouseOver;
              
                    if ((Document.Window != null) && (!_handledDocumentLoading))
                    {
                        _handledDocumentLoading = true;
                        Document.Window.Error += DocumentWindow_Error;
                    }    
                }
            }
            catch(UnauthorizedAccessException) {} // unreadable document properties from feed channel cross-domain link
            
            if (Url.IsFile)
            {
                EventHandler handler = WebPageChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private void InternalWebBrowserControl_DocumentCompleted(object sender, 
            WebBrowserDocumentCompletedEventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                // The null check comes before the unsubscribe. If Document is null, the handler
                // returns without touching the document.
                if (Document == null)
                {
                    return;
                }

                // Removing the handler before adding it keeps one DocumentClick subscription when
                // DocumentCompleted fires again for the same document.
                Document.Click -= DocumentClick;
  
                _anchorTagElementCollection = Document.GetElementsByTagName("A");
                Document.Click += DocumentClick;
            }
            catch(UnauthorizedAccessException) // unreadable document properties from feed channel cross-domain link
            {
                return;
            }

            // Generated pages are filled in here. The frames-not-supported page gets a width-based
            // background style and, if its content area is still empty, a message plus a link to
            // the address. A feed page gets a new FeedChannelDisplay.
            if (_framesNotSupportedUrl != null)
            {
                HtmlElement backgroundDiv = Document.GetElementById(_framesNotSupportedBackgroundDivId);

                if (backgroundDiv != null)
                {
                    backgroundDiv.Style = SelectImageUrlStyleSource.Instance.BackgroundDivStyle(Width);
                    HtmlElement contentDiv = Document.GetElementById("contentDiv");

                    if (contentDiv != null && string.IsNullOrEmpty(contentDiv.InnerText))
                    {
                        contentDiv.InnerHtml = PortletStrings.FramesNotSupportedImageSelectionHtml;

                        HtmlElement anchor = Document.CreateElement("a");
                        string urlString = _framesNotSupportedUrl.ToString();

                        // A local file path with an extension is shown in path form with
                        // backslashes instead of URL form.
                        if (_framesNotSupportedUrl.IsFile && 
                            !string.IsNullOrEmpty(Path.GetExtension(urlString)))
                        {
                            if (urlString.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
                            {
                                urlString = urlString.TrimStart("file:///".ToCharArray());
                            }
                            urlString = urlString.Replace("/", "\\");
                        }

                        anchor.SetAttribute("href", urlString);
                        anchor.InnerText = urlString;
                        // A click on the link opens the stored address in the external browser
                        // through framesNotSupportedAnchor_Click.
                        anchor.Click += framesNotSupportedAnchor_Click;

                        contentDiv.AppendChild(anchor);
                    }
                }
            }
            else if (_feedChannel != null)
            {
                _feedChannelDisplay = new FeedChannelDisplay();

                // A channel without a URL is reloaded by key from the data source manager and
                // passed to the display with a null URI. Otherwise the channel's own URL is
                // passed.
                if (string.IsNullOrEmpty(_feedChannel.Url))
                {
                    _feedChannel = Portlets.DataSource.DataSourceManager.Instance.LoadByKey(_feedChannel);
                    _feedChannelDisplay.Add(_feedChannel, null, Document, Width, _persistReadFeedChannelItems);
                }
                else
                {
                    _feedChannelDisplay.Add(_feedChannel, new Uri(_feedChannel.Url), Document, Width, _persistReadFeedChannelItems);
                }
            }

            // Non-file pages are announced only after their content is complete, pairing with the
            // file case in Navigated.
            if (!Url.IsFile)
            {
                EventHandler handler = WebPageChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private void DocumentClick(object sender, HtmlElementEventArgs e)
        {
            // Nothing runs unless the option is enabled, a listener exists and a document is
            // loaded.
            if (!_enableAnchorWithCustomFormatFileClickEvent || AnchorWithCustomFormatFileClick == null || Document == null)
            {
                return;
            }

			try
			{
				HtmlElement activeAnchor = Document.ActiveElement;
					
				// image link element with anchor href to decompressible zip ending
				if ((activeAnchor != null) && 
					string.Equals(activeAnchor.TagName, "a", StringComparison.OrdinalIgnoreCase)) 
				{
					string anchorHref = activeAnchor.GetAttribute("href");

					if (anchorHref != null) {  
						
						if (string.Equals(new Uri(anchorHref, UriKind.Absolute).Scheme, Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase) &&
							anchorHref.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
						{
							e.ReturnValue = !_suppressDownloadWhenAnchorClicked;
						
							var handler = AnchorWithCustomFormatFileClick;
							if (handler != null)
							{
								handler(sender, new AnchorElementWithCustomFormatFileEventArgs(anchorHref, activeAnchor.Id));
							}
						}
					}
				}
			}
			catch (UnauthorizedAccessException ex) // unreadable document properties from feed channel cross-domain link
			{
				// Cross-domain documents throw on property access. The user sees which URL failed,
				// and the exception is logged instead of propagating out of the click handler.
				MessageBox.Show(this, 
							StringFormatter.Format(PortletStrings.InternalWebBrowserControl_UnauthorizedAccessMessage, Url.ToString()), 
							PortletStrings.InternalWebBrowserControl_InternalWebBrowser, 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Error);

				Logger.Info(ex);
			}
        }
        #endregion

        #region Resize
        /// <summary>
        /// Only generated pages are restyled, so their background div tracks the control's width;
        /// real web pages are left as they are.
        /// </summary>
        private void InternalWebBrowserControl_Resize (object sender, EventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            if (this.Document == null)
            {
                return;
            }

            if (_framesNotSupportedUrl != null)
            {
                HtmlElement backgroundDiv = 
                    this.Document.GetElementById(_framesNotSupportedBackgroundDivId);

                if (backgroundDiv != null)
                {
                    backgroundDiv.Style = 
                        SelectImageUrlStyleSource.Instance.BackgroundDivStyle(Width);
                }
            }
            else if (_feedChannel != null)
            {
                HtmlElement backgroundDiv = Document.GetElementById(_backgroundDivId);

                if (backgroundDiv != null)
                {
                    backgroundDiv.Style = 
                        FeedChannelStyleSource.Instance.BackgroundDivStyle(this.Width);
                }
            }
        }
        #endregion

        #region DocumentTitleChanged
        /// <summary>
        /// Title changes drive the back history. The first title only records _lastPage.
        /// </summary>
        private void InternalWebBrowserControl_DocumentTitleChanged(object sender, EventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            if (_lastPage == null)
            {
                _lastPage = new WebBrowserPage(DocumentTitle, Url.ToString(), PageType);
                return;
            }

            Uri actualUrl = this.Url;

            if (actualUrl != null)
            {
                string currentUrl = actualUrl.ToString();

                if (_lastPage.Title != DocumentTitle && _lastPage.Address != currentUrl ||
                    _feedChannel != null && _lastPage.Address != currentUrl)
                {
                    _backHistory.Push(_lastPage.Address);
                    NotifyCanGoBackChanged();
                    _lastPage = new WebBrowserPage(DocumentTitle, currentUrl, PageType);
                }
                else if (_lastPage.Title != this.DocumentTitle)
                {
                    _lastPage = new WebBrowserPage(DocumentTitle, _lastPage.Address, _lastPage.Type);
                }
            }
        }
        #endregion

        #region Document Completed	
        /// <summary>
        /// Marking the error handled stops the browser from reporting it for this window.
        /// </summary>
        private static void DocumentWindow_Error(object sender, HtmlElementErrorEventArgs e)
        {
            // no script errors
            e.Handled = true;
        }
        #endregion

        private void Document_MouseOver(object sender, HtmlElementEventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                // Only img elements count. The marker attribute records images that already have a
                // Click handler: the first hover finds it empty, sets "True" and subscribes, and
                // later hovers skip that step, so one click raises ImageClick once. ImageMouseOver
                // uses the element, not the control, as its sender.
                HtmlElement elementUnderCursor = Document.GetElementFromPoint(e.MousePosition);

                if ((elementUnderCursor != null) && 
                    string.Equals(elementUnderCursor.TagName, "img", StringComparison.OrdinalIgnoreCase))
                {
                    if (elementUnderCursor.GetAttribute(_imageEventsHandledAttribute).Length == 0)
                    {
                        elementUnderCursor.SetAttribute(_imageEventsHandledAttribute, true.ToString());
                        elementUnderCursor.Click += imageHtmlElement_Click;
                    }

                    EventHandler eventHandler = ImageMouseOver;

                    if (eventHandler != null)
                    {
                        eventHandler(elementUnderCursor, EventArgs.Empty);
                    }
                }
            }
            catch(UnauthorizedAccessException) {} // unreadable document properties from feed channel cross-domain link
        }

        private void imageHtmlElement_Click(object sender, HtmlElementEventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            var handler = ImageClick;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        private void framesNotSupportedAnchor_Click(object sender, HtmlElementEventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            if (_framesNotSupportedUrl != null)
            {                
                // The stored address is launched, not the link's display text, so the path
                // conversion done in DocumentCompleted does not affect it.
                ExternalWebBrowser.Launch(_framesNotSupportedUrl.ToString());
            }
        }

        /// <summary>
        /// A found channel replaces the document with the feed template, and DocumentCompleted
        /// renders it. Otherwise the checked address goes back through Navigate, and feed state is
        /// cleared after that call returns.
        /// </summary>
        private void _externalFeedChannelSource_AddressChecked(object sender, FeedChannelEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            if (e.FeedChannel != null)
            {
                _feedChannel = e.FeedChannel;
                this.DocumentText = StringFormatter.Format(Resources.FeedChannelHtml, FeedChannelStyleSource.Instance.FeedChannelStyleSheet);
                return;
            }

            Navigate(e.Address);
            _feedChannel = null;
        }

        private void _frameDocumentSource_AddressChecked(object sender, FrameDocumentEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            // A frames-not-supported document is shown as is, and its address is remembered so Url
            // reports it. Otherwise the address is loaded through Navigate, which still applies
            // the feed check.
            if (e.FramesNotSupportedDocument != null)
            {
                _framesNotSupportedUrl = new Uri(e.Address);
                this.DocumentText = e.FramesNotSupportedDocument;
                return;
            }

            Navigate(e.Address);
            _feedChannel = null;
        }

        #region Embedded types
       
        /// <summary>
        /// Receives the browser's extended COM events and works directly on the owning control's
        /// private state.
        /// </summary>
        private class InternalWebBrowserExtendedEvents : StandardOleMarshalObject, IDWebBrowserEvents2
        {
            private readonly InternalWebBrowserControl _internalWebBrowserControl;

            #region Constructors

            public InternalWebBrowserExtendedEvents(InternalWebBrowserControl internalWebBrowserControl)
            {
                _internalWebBrowserControl = internalWebBrowserControl;
            }

            #endregion
            #region Implementation of IDWebBrowserEvents2

            /// <summary>
            /// Every navigation clears the error-hook flag. Blank pages, which carry DocumentText
            /// content, are never cancelled, and with frames supported nothing else happens.
            /// Otherwise an address not yet known to be frame-free is cancelled and sent to the
            /// frame check. A frame-free address still unknown as a feed is cancelled and sent to
            /// the feed check. An address known to be neither proceeds.
            /// </summary>
            public void BeforeNavigate2(object pDisp, ref object URL, ref object flags, ref object targetFrameName,
                                        ref object postData, ref object headers, ref bool cancel)
            {
                _internalWebBrowserControl._handledDocumentLoading = false;
                string targetAddress = URL.ToString();
                
                if (targetAddress != "about:blank")
                {
                    if (!_internalWebBrowserControl._framesSupported)
                    {
                        if (_internalWebBrowserControl._frameDocumentSource.IsKnownNonFrameAddress(targetAddress))
                        {                            
                            _internalWebBrowserControl._framesNotSupportedUrl = null;

                            if (_internalWebBrowserControl._externalFeedChannelSource.IsKnownNonFeedAddress(targetAddress))
                            {
                                _internalWebBrowserControl._feedChannel = null;
                                return;
                            }

                            _internalWebBrowserControl._externalFeedChannelSource.CheckAddress(targetAddress);
                            cancel = true;
                            return;
                        }

                        _internalWebBrowserControl._frameDocumentSource.CheckAddress(targetAddress);
                        cancel = true;
                    }
                }
            }

            /// <summary>
            /// Popups open in a new WebBrowserForm owned by this control and sized by
            /// PopupWindowSize when that is set. Returning that form's ActiveX object through pDisp
            /// makes the browser load the popup there.
            /// </summary>
            public void NewWindow3(ref object pDisp, ref bool cancel, uint flags, string URLContext, string URL)
            {
                WebBrowserForm webBrowserForm = new WebBrowserForm();

                if (_internalWebBrowserControl.PopupWindowSize != null)
	            {
		             webBrowserForm.Size = _internalWebBrowserControl.PopupWindowSize.Value; 
	            }      
         
                webBrowserForm.Show(_internalWebBrowserControl);

                pDisp = webBrowserForm.ComApplication;
            }
            #endregion
        }

        #endregion
        #region Fields

        private bool _framesSupported = true;
        private const string _backgroundDivId = "backgroundDiv";
        /// <summary>
        /// Frames mode looks up the same div id that feed pages use.
        /// </summary>
        private string _framesNotSupportedBackgroundDivId = _backgroundDivId;
        /// <summary>
        /// Cleared in BeforeNavigate2 and set once the window error hook is attached for the
        /// current load.
        /// </summary>
        private bool _handledDocumentLoading;
        private const string _imageEventsHandledAttribute = "imageEventsHandled";

        private bool _enableAnchorWithCustomFormatFileClickEvent;
        private bool _suppressDownloadWhenAnchorClicked;
        private HtmlElementCollection _anchorTagElementCollection;
        
        private readonly ExternalFeedChannelSource _externalFeedChannelSource = new ExternalFeedChannelSource();
        private readonly FrameDocumentSource _frameDocumentSource = new FrameDocumentSource();

        private object _application;
        private AxHost.ConnectionPointCookie _cookie;
        private InternalWebBrowserExtendedEvents _events;
        private bool _disposed;
        /// <summary>
        /// Non-null while a frames-not-supported page is shown; Url and the DocumentCompleted and
        /// Resize handlers give it precedence over feed state.
        /// </summary>
        private Uri _framesNotSupportedUrl;
        /// <summary>
        /// Non-null while a feed page is shown or being set up; it switches DocumentTitle, Url and
        /// PageType to feed values.
        /// </summary>
        private FeedChannelModel _feedChannel;
        private FeedChannelDisplay _feedChannelDisplay;
        
        private bool _persistReadFeedChannelItems = true;

        /// <summary>
        /// Title, address and type of the page last seen by DocumentTitleChanged, against which
        /// each new title and address are compared.
        /// </summary>
        private WebBrowserPage _lastPage;

        /// <summary>
        /// Both stacks hold plain addresses, with the most recent entry on top.
        /// </summary>
        private readonly Stack<string> _backHistory = new Stack<string>();
        private readonly Stack<string> _forwardHistory = new Stack<string>();
        #endregion
    }
}
